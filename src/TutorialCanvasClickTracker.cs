/*
 * Raises OnTutorialCanvasClick on each left mouse press, and at most once per frame for a touch
 * that begins over a UI element.
 */
using UnityEngine;

public class TutorialCanvasClickTracker : MonoBehaviour {

	public void Update(){
		if (Input.GetMouseButtonDown (0)) {
			Debug.Log ("Touch");
			NotificationCenter.Instance.OnTutorialCanvasClick ();
		}
		foreach (Touch touch in Input.touches)
		{
			int id = touch.fingerId;
			if (touch.phase == TouchPhase.Began && UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(id))
			{
				NotificationCenter.Instance.OnTutorialCanvasClick ();
				return;
			}
		}
	}
}
