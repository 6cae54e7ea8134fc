/*
 * Removes a loading panel: NextStep uses Unity's Invoke by method name to destroy the panel's
 * GameObject one second later.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneLoading : MonoBehaviour {
    private float stepAmount;
    public Image bar;
    public Transform panel;


    public void Initialize(float steps)
    {
    }


    public void NextStep()
    {
        Invoke("DestroyBar", 1f);
    }


    void DestroyBar()
    {
        Destroy(panel.gameObject);
    }
}
