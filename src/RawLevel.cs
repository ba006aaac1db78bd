using UnityEngine;
using System;

/// <summary>
/// An overall level container component. All informatioon about terrain segments, seeds and others are given
/// here. The minimum level have to consist of this component. For the full version of an level, this component
/// alone will not be enough.
/// </summary>
[ExecuteInEditMode]
public class RawLevel : MonoBehaviour {

    public Common common = new Common();
    public MainPart mainPart = new MainPart();


    [Serializable]
    public class TerrainSeed
    {
        public float seed = 0.0f;
        public float offset = 0.0f;

        public bool randomOnStart = false;
        public float randomMinSeed = 0.0f;
        public float randomMaxSeed = 10000.0f;
    }

    [Serializable]
    public class Common
    {
        /// <summary>
        /// Common sarting material.
        /// </summary>
        public Material material;

        /// <summary>
        /// Common starting prefab for level objects.
        /// </summary>
        public GameObject levelObjectsPrefab;

        /// <summary>
        /// Terrain seed for starting level generation. These are all generation parameters that depends on generated noise.
        /// </summary>
        public TerrainSeed terrainSeed = new TerrainSeed();
        
        /// <summary>
        /// LevelHandler.ValidateVariables raises meshSegments to at least 1, non-positive
        /// dimensions to 1, and a zero hillStretch.x to 0.0001.
        /// </summary>
        public int meshSegments = 60;
        public Vector2 meshDimension = new Vector2(5.0f, 5.0f);
        public Vector2 hillStretch = new Vector2(5.0f, 5.0f);

        public float textureScale = 1.0f;

        public Vector2 colliderDeltaPos = new Vector2();

        public string globalLevelName = String.Empty;

        public Background background = new Background();

        /// <summary>
        /// The total time of a level in seconds. After this time, the level is done.
        /// </summary>
        public float totalTime = 120.0f;
    }

    [Serializable]
    public class MainPart
    {
        /// <summary>
        /// ValidateVariables clamps lengthOfHillFadeIn to 0 to 100 and raises numberOfTerrainParts
        /// to at least 1.
        /// </summary>
        public float lengthOfHillFadeIn = 10.0f;
        public int numberOfTerrainParts = 16;
    }

    /// <summary>
    /// Separate from GlobalLevel.Background, which LevelHandler.Background exposes.
    /// </summary>
    [Serializable]
    public class Background
    {
        public Material material;

        public float textureScale = 1.0f;
    }

}
