/*
 * Adapts each scene to the platform. In Awake and after every later level load, it disables all
 * post effects on mobile devices and removes objects tagged for other platforms. Awake also calls
 * ModifyMaterialShaders and caps the frame rate at 60.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class PlatformSpec : MonoBehaviour {
	public Material[] TransparentMaterials;
	public Material[] CutoutMaterials;
	
	public string TransparentShader = "Transparent/Diffuse";
	public string CutoutShader = "Transparent/Cutout/Diffuse";
	
	private void OnLevelWasLoaded()
	{
        UpdatePostProcessingStates();
        CheckPlatformButtons();
	}
	
	void Awake (){
        UpdatePostProcessingStates();
        ModifyMaterialShaders();
        CheckPlatformButtons();
		
		Application.targetFrameRate = 60;	
	}
	
	private void UpdatePostProcessingStates()
	{
		if (!Global.IsMobileDevice())
    			return;

		List<PostEffectsBase> effectsInScene = new List<PostEffectsBase>();
		// FindObjectsOfType returns only active objects, so effects on inactive objects stay as
		// they are.
		effectsInScene.AddRange((PostEffectsBase[])FindObjectsOfType(typeof(PostEffectsBase)));

		for (int i = 0; i < effectsInScene.Count; i++)
		{
			effectsInScene[i].enabled = false;
		}
	}
	
	public static void CheckPlatformButtons()
	{
		// Objects tagged iPhoneOnly are destroyed on every platform. Destroy takes effect at the
		// end of the frame.
		GameObject[] iPhoneOnly = GameObject.FindGameObjectsWithTag("iPhoneOnly");
		Debug.Log("Found " + iPhoneOnly.Length + " objects tagged with iPhoneOnly");
		foreach (GameObject g in iPhoneOnly)
		{
			Destroy(g);
		}
		
		// Objects tagged MobileOnly are removed only on non-mobile platforms.
		if (Global.IsMobileDevice() == false)
		{
			GameObject[] MobileOnly = GameObject.FindGameObjectsWithTag("MobileOnly");
			Debug.Log("Found " + MobileOnly.Length + " objects tagged with MobileOnly");
			foreach (GameObject g in MobileOnly)
			{
				Destroy(g);
			}
		}
		
		// Found by its exact name; if it is missing, nothing is moved.
		GameObject nameDesc = GameObject.Find("PlayerNameDesc (Label)");
		if (nameDesc != null){
			nameDesc.transform.localPosition = new Vector3(0, 326.5f, 0);
		}
		
		
	}
	
}
