/*
 * Opens the GDPR scene while result_gdpr is unset or zero, otherwise AppodealDemo.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class loading : MonoBehaviour {

	private void Start () {
		if (PlayerPrefs.GetInt ("result_gdpr", 0) == 0) {
			SceneManager.LoadScene ("GDPR");
		} else {
			SceneManager.LoadScene ("AppodealDemo");
		}
	}

}
