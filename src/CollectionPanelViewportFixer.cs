/*
 * One second after start, moves this object's RectTransform bottom edge to -240 when the main
 * camera's aspect is below 0.51.
 */
using UnityEngine;

public class CollectionPanelViewportFixer : MonoBehaviour {
    RectTransform collectionPanelViewport;
	// Use this for initialization
	void Start () {
        // Invoke finds the method by its string name, so renaming SetViewportBottom silently stops
        // the call.
        Invoke("SetViewportBottom", 1f);
	}
    void SetViewportBottom()
    {
        collectionPanelViewport = this.gameObject.GetComponent<RectTransform>();
        float sizeY = 175.3f;
        // Aspect is width over height, so 1080x2340 gives about 0.46 and takes this branch.
        if (Camera.main.aspect < 0.51f) {
            sizeY = -240;
            collectionPanelViewport.offsetMin = new Vector2(collectionPanelViewport.offsetMin.x, sizeY);
            return;
        }
    }
}
