/*
 * Makes the canvas scaler match width only (matchWidthOrHeight 0) when the width-to-height ratio
 * is below 0.51. For example, 1080×2400 (0.45) switches, while 1080×1920 (0.5625) keeps its
 * setting.
 */
using UnityEngine;
using UnityEngine.UI;

public class SummarySceneCanvasFixer : MonoBehaviour
{
    private CanvasScaler _canscal;
    private void Start()
    {
        _move();
    }
    private void _move(){
        if( Camera.main.aspect < 0.51f ){
            _canscal = GetComponent<CanvasScaler> ();
            _canscal.matchWidthOrHeight = 0;
        }
    }
}
