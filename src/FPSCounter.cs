/*
 * Shows each frame's instantaneous rate in the attached text: a 0.03-second frame gives 1/0.03,
 * truncated to 33.
 */
using System.Text;
using TMPro;
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
    TextMeshProUGUI text;
    StringBuilder builder;

    void Start()
    {
        builder = new StringBuilder();
        text = GetComponent<TextMeshProUGUI>();
    }

    void Update()
    {
        text.text = "FPS: " + (int)(1 / Time.deltaTime);
    }
}
