using UnityEngine;

/// <summary>
/// The level with defined terrain global to all levels.
/// Define the levels in editor with plus/minus buttons and relative values.
/// </summary>
public class GlobalLevel : MonoBehaviour{
	#region public stuff
	#region public variables
	//public
	/// <summary>
	/// The BeginPart of the terrain when level starts.
	/// </summary>
	[System.Serializable]
	public class BeginPart{
		/// <summary>
		/// Value saved in the scene replaces this default when Unity loads the component.
		/// </summary>
		public float downValue = 30.2f;						//down value from begin to start of terrain (the value which decreases the height of terrain at first)
	}
	
	/// <summary>
	/// The first part of the terrain after beginning.
	/// </summary>
	[System.Serializable]
	public class FirstPart{
		public bool isFlat = true;							//flat terrain at first?
		/// <summary>
		/// Default of 2 holds until something assigns the count; nothing in this class computes it.
		/// </summary>
		public int numberOfTerrainParts = 2;				//the number of terrainparts are not specified in editor, but calculated with other values. 
															//(e.g. when you have a big uphill the terrain you define would be much to big -> calculator calculates meshsegements needed on start to don't base level on rectangles)
		public float lengthOfFlatBeginning = 50;			//length of flat beginning
		public float upValue = 30.2f;						//the upvalue of the uphill (if isFlat is true => upvalue is 0, otherwise the upvalue will ascend when player reaches the level)
		public float lengthOfUpDirection = 50;				//length of uphill until endvalue is reached (and ground raises)
	}
	
	/// <summary>
	/// The last part of the terrain until the level ends.
	/// </summary>
	[System.Serializable]
	public class LastPart{
		public int numberOfTerrainParts = 3;				//like firstPart -> the number of terrainparts are not specified in editor, but calculated with other values.
		/// <summary>
		/// Given in degrees, so convert to radians before passing it to Mathf trigonometric
		/// functions.
		/// </summary>
		public float downHillAngle = 45;					//the angle of downhill direction (measured in degree) - needed for calculation of downward block
		public float hillStretchY = 5;						//the stretch-ness of mesh area - value equales the meshdimension.y * sinus(fuzzle) - value is not to big, because this would cause a "free fall" effect - also you don't get any hills if value is 0
		public float lengthOfHillStretchFade = 100;			//the length of the hill, where the stretch sinus is faded in the mesh area.
	}
	
	/// <summary>
	/// Serializable so Unity shows and saves the ramp values as a nested group in the GlobalLevel
	/// inspector, like the other parts.
	/// </summary>
	[System.Serializable]
	public class RampPart{
		public int numberOfTerrainParts = 2;				//like firstPart -> the number of terrainparts are not specified in editor, but calculated with other values.
		public float upValue = 30.2f;						//the upvalue of the uphill (if isFlat is true => upvalue is 0, otherwise the upvalue will ascend when player reaches the level)
		public float lengthOfUpDirection = 50;				//legth of uphill until endvalue
	}
	
	/// <summary>
	/// The background of the terrain.
	/// </summary>
	[System.Serializable]
	public class Background{
		/// <summary>
		/// Created at declaration so the background always has a seed instance, even before any
		/// inspector values are applied.
		/// </summary>
		public RawLevel.TerrainSeed terrainSeed = new RawLevel.TerrainSeed();
		public int meshSegments = 150;								//the segments of the background mesh
		public Vector2 meshDimension = new Vector2(240f, 50f);		//the dimension (width and height) of the background mesh
		public Vector2 hillStretch = new Vector2(20, 17);			//the hillstretch of the mesh - not real stretch, because the value is only different on last third of mesh
		public Vector3 posOffset = new Vector3(-40, 0, 75);			//the offset around the pivotpoint of mesh (mesh units, 1/2 of meshpivot, center of renderer bounds)
		/// <summary>
		/// Same default as endPosOffset, but the two are separate values and can be set apart.
		/// </summary>
		public Vector3 startPosOffset = new Vector3(0, -40, 0);		//the startofset used when background should go faded from start to end in scene
		public float startFadeSpeed = 0.75f;						//the faderspeed of background at beginning of scene
		public Vector3 endPosOffset = new Vector3(0, -40, 0);		//the offset used when background should disappear after at end of scene
		public float endFadeSpeed = 0.75f;							//the faderspeed of background at the end of scene
	}
	
	/// <summary>
	/// Other variables of the global level
	/// </summary>
	[System.Serializable]
	public class Other{
		/// <summary>
		/// Shares its default with groundStartPosition; changing one does not change the other.
		/// </summary>
		public Vector2 flyInPosition = new Vector2(5, 7.5f);			//the define of fly position in level - needed for levelStartFade-Animation of highscore
		public Vector2 groundStartPosition = new Vector2(5, 7.5f);	//the define of level-ground position (minus 1) (flying on top and the ground is lying beside)
	}
	
	/// <summary>
	/// Each part is created here so it is never null; values saved in the scene or prefab replace
	/// these defaults when Unity deserializes the component.
	/// </summary>
	public BeginPart beginPart = new BeginPart();
	public FirstPart firstPart = new FirstPart();
	public LastPart lastPart = new LastPart();
	public RampPart rampPart = new RampPart();
	public Background background = new Background();
	public Other other = new Other();
	
	//public fields
	#endregion
	#endregion
}
