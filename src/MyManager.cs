/*
 * Static shared values: scenesTag selects the terrain material names returned below, while carTag
 * and fuleNumPref are kept for other code.
 */
using UnityEngine;
public class MyManager {


	public static int scenesTag=0;

	public static int carTag = 0;

	public static string fuleNumPref = "fuleNumPref";
	
	public static string getBackMaterial(){
		// Only scenesTag 1 gives a different back material; every other value returns the same
		// one.
		switch(scenesTag){
			case 0:
				return "L1 TerrainBack";
			case 1:
				return "L2 TerrainBack";
			case 2:
				return "L1 TerrainBack";
			case 3:
				return "L1 TerrainBack";
			default:
				return "L1 TerrainBack";
		}
	}
	
	public static string getFrontMaterial(){
		// Values outside 0 to 3 fall back to the scenesTag 0 material.
		switch(scenesTag){
			case 0:
				return "Level01_TerrainMaterial";
			case 1:
				return "L2_TerrainMaterial";
			case 2:
				return "Level03_TerrainMaterial";
			case 3:
				return "Level04_TerrainMaterial";
			default:
				return "Level01_TerrainMaterial";
		}
	}
	

}
