/*
 * On Awake, on mobile devices only, halves the screen resolution for some iPhone and iPad models.
 * It reads a two-digit model number from SystemInfo.deviceModel and halves the resolution when
 * that number is below a threshold and the screen is taller than a given height.
 */
using UnityEngine;

public class PlattformResolution : MonoBehaviour {
	void Awake (){
		ChangeResolution();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void ChangeResolution()
	{
		if (!Global.IsMobileDevice())
    		return;
		
		bool halfResolution = false;
		
		Resolution resolution = Screen.currentResolution;
		string deviceName = SystemInfo.deviceModel;
    	
		Debug.Log("*** DeviceName: " + deviceName + " Resolution: " + resolution.width + "x" + resolution.height);
		
		if (deviceName.StartsWith("iPhone"))
		{
			// Expects at least three characters after "iPhone", with digits as the first and third
			// characters.
			char[] modelSub = deviceName.Substring(6,3).ToCharArray();
			// Subtracting 48, the code of '0', gives the digit values. For example, "iPhone5,1"
			// gives "5,1", and 5*10+1 = 51.
			int modelId = (modelSub[0]-48)*10 + (modelSub[2] - 48);
			Debug.Log("modelId: " + modelId);
			
			// Both conditions must hold; for example, model 41 with a height of 960 is halved, and
			// model 51 is not.
			if (resolution.height > 480 && modelId < 51)
				halfResolution = true;
		}
		else if (deviceName.StartsWith("iPad"))
		{
			// The same parse for iPad, with the digits starting after the four-letter prefix; for
			// example, "iPad3,4" gives 34.
			char[] modelSub = deviceName.Substring(4,3).ToCharArray();
			int modelId = (modelSub[0]-48)*10 + (modelSub[2] - 48);
			Debug.Log("modelId: " + modelId);
			
			if (resolution.height > 768 && modelId < 34)
				halfResolution = true;
		}
		else
		{
		}
		
		if (halfResolution)
		{
			Debug.Log("*** Halfing screen resolution");
			// Integer division, so 1136x640 becomes 568x320; the true argument requests
			// fullscreen.
			Screen.SetResolution(resolution.width/2, resolution.height/2, true);
		}
	}
	
	private void DisplayDebug()
	{
		ScenarioDebugLabel label = FindObjectOfType( typeof( ScenarioDebugLabel ) ) as ScenarioDebugLabel;
		if( label == null || HillrideDebugMode.isDebug == false)
			return;
		
		// Builds text such as "1024 x 768, 60" and posts it under the id "Resolution", only in
		// debug mode.
		string text = "" + Screen.currentResolution.width + " x " + Screen.currentResolution.height + ", " + Screen.currentResolution.refreshRate + "\n\n"; 
		
		label.SetText("Resolution", text);
	}
}
