/*
 * Walks the example through: the Start scene hands over to Mainmenu within 2.1 seconds of host
 * time, and one click on Options swaps the main buttons for the options page.
 */
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ExampleTests {

	[Fact]
	public void StartSceneReachesMainmenuAndOptionsButtonShowsOptions() {
		Host.Reset();
		Scenes.Register();
		Host.LoadScene("Start");
		Host.Run(2.1f);
		Assert.Equal("Mainmenu", Application.loadedLevelName);
		Assert.Null(GameObject.Find("Sound (Button)"));

		Host.Click(GameObject.Find("Options (Button)"));
		Host.Step();

		Assert.NotNull(GameObject.Find("Sound (Button)"));
		Assert.NotNull(GameObject.Find("Language (Button)"));
		Assert.Null(GameObject.Find("Play (Button)"));
	}
}
