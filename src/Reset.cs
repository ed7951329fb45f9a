using UnityEngine;

public class Reset : MonoBehaviour
{

	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.R)) {
			// Reloading the current level discards all of its runtime state.
			Application.LoadLevel (Application.loadedLevel);
		}
	}
}
