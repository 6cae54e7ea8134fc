/*
 * Activates one randomly chosen entry of backgrounds on start and deactivates all the others. The
 * integer Range upper bound is exclusive, so every index can be chosen.
 */
using UnityEngine;

public class RandomBackground : MonoBehaviour
{
    public GameObject[] backgrounds;

    void Start()
    {
        var index = UnityEngine.Random.Range(0, backgrounds.Length);
        for (int i = 0; i < backgrounds.Length; i++)
        {
            if(i == index)
            {
                backgrounds[i].SetActive(true);
            }
            else
            {
                backgrounds[i].SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
