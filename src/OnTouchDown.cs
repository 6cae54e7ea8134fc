/*
 * Turns screen presses into messages on the objects hit by a ray from the main camera. Any touch
 * that begins sends OnMouseDown to whatever the ray hits. A left mouse press sends OnMouseDown1 to
 * layer-8 objects, but only when the pointer is not over UI.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OnTouchDown : MonoBehaviour
{

	void Update()
	{

		var hit = new RaycastHit();
		for (int i = 0; i < Input.touchCount; ++i) {
			if (Input.GetTouch(i).phase.Equals(TouchPhase.Began))
				// Construct a ray from the current touch coordinates
				{
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				if (Physics.Raycast(ray, out hit))
				{
					hit.transform.gameObject.SendMessage("OnMouseDown");
				}
			}
		}
		if (Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			var distance = Mathf.Infinity;
			var mask = 1 << 8;
			if (Physics.Raycast(ray, out hit, distance, mask) && IsOverUI())
			{
				
					hit.transform.gameObject.SendMessage("OnMouseDown1");
				
			}
		}
	}

	bool IsOverUI()
	{
		if (Input.touchCount > 0)
		{
			// Returns true when the pointer is not over a UI element; while touching, only the
			// first touch's finger is checked.
			return !EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
		}
		return !EventSystem.current.IsPointerOverGameObject();
	}

}
