using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ButtonScript : MonoBehaviour {

    public UnityEvent buttonEvent;
    
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Logs the click and then raises the event set in the inspector.
	/// </summary>
	public void OnClick()
	{
		Debug.Log("Button " + this.name + " clicked");
		buttonEvent.Invoke();
	}
}
