/*
 * Hands the GainReward on the same object back to the particle pool when Destroy is called.
 */
using UnityEngine;

public class DestroyHandler : MonoBehaviour
{
    private GainReward parentGainReward;

    // Use this for initialization
    void Start()
    {
        parentGainReward = GetComponent<GainReward>();
    }

    public void Destroy()
    {
        ParticelPollingSystem.Insatnce.Despawn(parentGainReward);
    }
}
