using UnityEngine;
using Xunit;
using Xunit.Abstractions;
[Collection("Engine")]
public class StoryScratch {
	ITestOutputHelper o; public StoryScratch(ITestOutputHelper o){this.o=o;}
	static T Find<T>() where T : Object { return (T)Object.FindObjectOfType(typeof(T)); }
	[Fact] public void Scratch() {
		Host.Reset(); Scenes.Register(); Host.LoadScene("Start"); Host.Run(2.1f);
		foreach (var n in new[]{"Play (Button)","Story (Button)","TutorialBack (Button)"}) { Host.Click(GameObject.Find(n)); Host.Run(0.5f);} 
		for (int i = 0; i < 400; i++) {
			Host.Run(0.5f, 0.25f);
			var f = Find<FuelIndicator>();
			o.WriteLine(i*0.5f + " " + Application.loadedLevelName + " panel " + (GameObject.Find("Levelscore (Panel)")!=null) + " fuel " + (f==null?-1:f.GetCurrentPercent()) + " lvl " + Find<HighscoreHandler>().highscore.GetScenarioNumber()+"/"+ Find<HighscoreHandler>().highscore.GetLevelNumber() + " coin " + (GameObject.Find("Coin 1")!=null));
		}
	}
}
