using UnityEngine;
using System.Collections;

/// <summary>
/// Loads the "Mainmenu" scene after a short time.
/// </summary>
public class LoadScene2 : MonoBehaviour {

	// Use this for initialization
	private void Start () {
        // Started by name, so the string must match the coroutine's method name.
        StartCoroutine("LoadNextLevel");
	}

    private IEnumerator LoadNextLevel()
    {
        // A short delay of 0.1 s before loading the menu scene.
        yield return new WaitForSeconds(0.1f);

        Application.LoadLevel("Mainmenu");
    }

}
