using UnityEngine;
using System.Collections;

/// <summary>
/// Loads the "Mainmenu" scene after two seconds by starting script.
/// </summary>
public class LoadScene : MonoBehaviour {

    private void Start()
    {
        // Started by name, so the string must match the coroutine's method name.
        StartCoroutine("LoadNextLevel");
    }

    private IEnumerator LoadNextLevel()
    {
        // Waits two seconds before loading. The scene is loaded by name and must be in the build.
        yield return new WaitForSeconds(2.0f);

        Application.LoadLevel("Mainmenu");
    }

    private void Update()
    {
    }

}
