/*
 * Each test registers a Start scene holding only the given component and an empty Mainmenu scene,
 * loads Start, then checks the loaded scene just before and just after the component's delay.
 */
using UnityEngine;
using Xunit;

/// <summary>The start scene opens the main menu after its delay, not before.</summary>
[Collection("Engine")]
public class StartTests {
	public StartTests() {
		Host.Reset();
	}

	[Fact]
	public void LoadSceneOpensTheMainmenuAfterTwoSeconds() {
		AssertMainmenuOpensAfter<LoadScene>(2.0f);
	}

	[Fact]
	public void LoadScene2OpensTheMainmenuAfterATenthOfASecond() {
		AssertMainmenuOpensAfter<LoadScene2>(0.1f);
	}

	static void AssertMainmenuOpensAfter<T>(float seconds) where T : MonoBehaviour {
		Host.RegisterScene("Start", 0, () => new GameObject("Start").AddComponent<T>());
		Host.RegisterScene("Mainmenu", 1, () => { });
		Host.LoadScene("Start");

		// For 2.0 s the first check falls at 1.95 s and the second at 2.05 s.
		Host.Run(seconds - 0.05f);
		Assert.NotEqual("Mainmenu", Application.loadedLevelName);

		Host.Run(0.1f);
		Assert.Equal("Mainmenu", Application.loadedLevelName);
	}
}
