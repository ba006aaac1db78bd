using UnityEngine;
using System;

/// <summary>
/// Main Level handler script. Needs to handle the raw level and the global level, so that the terrain
/// on runtime is shown as expected. RawLevel is the overhead level file, GlobalLevel contains all parts
/// to build up the terrain.
/// </summary>
public class LevelHandler : MonoBehaviour {

    public RawLevel rawLevel;
    public GlobalLevel globalLevel;
    public LevelExporter levelExporter;

    private TotalTerrain splineTerrain;
    private bool useSplineTerrainOnLevelstart = true;


    #region Encapsulate RawLevel

    /// <summary>
    /// Common and MainPart live on rawLevel. All other parts live on globalLevel, so both
    /// references must be set.
    /// </summary>
    public RawLevel.Common Common
    {
        get { return rawLevel.common; }
        set { rawLevel.common = value; }
    }

    #endregion

    #region Encapsulate GlobalLevel


    public GlobalLevel.BeginPart BeginPart
    {
        get { return globalLevel.beginPart; }
        set { globalLevel.beginPart = value; }
    }

    public GlobalLevel.FirstPart FirstPart
    {
        get { return globalLevel.firstPart; }
        set { globalLevel.firstPart = value; }
    }

    public RawLevel.MainPart MainPart
    {
        get { return rawLevel.mainPart; }
        set { rawLevel.mainPart = value; }
    }

    public GlobalLevel.LastPart LastPart
    {
        get { return globalLevel.lastPart; }
        set { globalLevel.lastPart = value; }
    }

    public GlobalLevel.RampPart RampPart
    {
        get { return globalLevel.rampPart; }
        set { globalLevel.rampPart = value; }
    }

    public GlobalLevel.Background Background
    {
        get { return globalLevel.background; }
        set { globalLevel.background = value; }
    }

    public GlobalLevel.Other Other
    {
        get { return globalLevel.other; }
        set { globalLevel.other = value; }
    }

    public TotalTerrain SplineTerrain
    {
        get { return this.splineTerrain; }
        set { this.splineTerrain = value; }
    }

    public bool UseSplineTerrainOnLevelstart
    {
        get { return this.useSplineTerrainOnLevelstart; }
        set { this.useSplineTerrainOnLevelstart = value; }
    }

    /// <summary>
    /// Validates the variables.
    /// </summary>
    public void ValidateVariables()
    {
        // Forces usable values: segment and part counts at least 1, mesh sizes positive, and
        // lengths within 0 to 100. For example, -5 becomes 0 and 150 becomes 100.
        if (Common.meshSegments <= 0)
            Common.meshSegments = 1;

        if (Common.meshDimension.x <= 0.0f)
            Common.meshDimension.x = 1.0f;

        if (Common.meshDimension.y <= 0.0f)
            Common.meshDimension.y = 1.0f;

        // Only exactly zero is replaced. A negative stretch is left as it is.
        if (Common.hillStretch.x == 0.0f)
            Common.hillStretch.x = 0.0001f;

        if (FirstPart.numberOfTerrainParts <= 0)
            FirstPart.numberOfTerrainParts = 1;

        if (FirstPart.lengthOfFlatBeginning < 0.0f)
            FirstPart.lengthOfFlatBeginning = 0.0f;

        else
            if (FirstPart.lengthOfFlatBeginning > 100.0f)
            FirstPart.lengthOfFlatBeginning = 100.0f;

        if (FirstPart.lengthOfUpDirection < 0.0f)
            FirstPart.lengthOfUpDirection = 0.0f;
        else
            if (FirstPart.lengthOfUpDirection > 100.0f)
            FirstPart.lengthOfUpDirection = 100.0f;

        if (MainPart.numberOfTerrainParts <= 0)
            MainPart.numberOfTerrainParts = 1;

        if (MainPart.lengthOfHillFadeIn < 0.0f)
            MainPart.lengthOfHillFadeIn = 0.0f;
        else
            if (MainPart.lengthOfHillFadeIn > 100.0f)
            MainPart.lengthOfHillFadeIn = 100.0f;

        if (LastPart.numberOfTerrainParts <= 0)
            LastPart.numberOfTerrainParts = 1;

        if (LastPart.lengthOfHillStretchFade < 0.0f)
            LastPart.lengthOfHillStretchFade = 0.0f;
        else
            if (LastPart.lengthOfHillStretchFade > 100.0f)
            LastPart.lengthOfHillStretchFade = 100.0f;

        if (RampPart.numberOfTerrainParts <= 0)
            RampPart.numberOfTerrainParts = 1;

        if (RampPart.lengthOfUpDirection < 0.0f)
            RampPart.lengthOfUpDirection = 0.0f;
        else
            if (RampPart.lengthOfUpDirection > 100.0f)
            RampPart.lengthOfUpDirection = 100.0f;



        // This is GlobalLevel.Background, not the RawLevel.Background class of the same name.
        if (Background.meshSegments <= 0)
            Background.meshSegments = 1;

        if (Background.meshDimension.x <= 0.0f)
            Background.meshDimension.x = 1.0f;

        if (Background.meshDimension.y <= 0.0f)
            Background.meshDimension.y = 1.0f;

        if (Background.hillStretch.x == 0.0f)
            Background.hillStretch.x = 0.0001f;
    }


    /// <summary>
    /// Returns the indices in a structure.
    /// </summary>
    /// <returns>
    /// A TerrainKindIntervals instance that contains all indices of all terrain objects.
    /// </returns>
    public TerrainKindIntervals GetTerrainKindIntervals()
    {
        // Validation runs first so that every part count is at least 1 before the indices are
        // summed.
        ValidateVariables();
        TerrainKindIntervals intervals = new TerrainKindIntervals();

        intervals.beginIndex = GetIndexOfBeginPart();
        intervals.firstIndex = GetIndexOfFirstPart();
        intervals.mainIndex = GetIndexOfMainPart();
        intervals.lastIndex = GetIndexOfLastPart();
        intervals.rampIndex = GetIndexOfRampPart();
        intervals.totalCount = GetTotalNumberOfTerrainParts();

        return intervals;
    }


    /// <summary>
    /// Returns the total number of all terrain parts.
    /// </summary>
    /// <returns>
    /// An Int32 value.
    /// </returns>
    public int GetTotalNumberOfTerrainParts()
    {
        ValidateVariables();
        // The ramp part is last, so its start plus its count is the total.
        return (GetIndexOfRampPart() + GetNumberOfRampParts());
    }

    /// <summary>
    /// Returns the start index of the begin part.
    /// </summary>
    /// <returns>
    /// An Int32 value.
    /// </returns>
    public int GetIndexOfBeginPart()
    {
        return 0;
    }

    /// <summary>
    /// Returns the start index of the first part.
    /// </summary>
    /// <returns>
    /// An Int32 value.
    /// </returns>
    public int GetIndexOfFirstPart()
    {
        // Parts occupy consecutive ranges in the order begin, first, main, last, ramp. For
        // example, with isFlat, first 4, main 16, last 2 and ramp 1, the starts are 0, 1, 5, 21
        // and 23, and the total is 24.
        return GetNumberOfBeginParts();
    }

    /// <summary>
    /// Returns the start index of the main part.
    /// </summary>
    /// <returns>
    /// An Int32 value.
    /// </returns>
    public int GetIndexOfMainPart()
    {
        return (GetIndexOfFirstPart() + GetNumberOfFirstParts());
    }

    /// <summary>
    /// Returns the start index of the last part.
    /// </summary>
    /// <returns>
    /// An Int32 value.
    /// </returns>
    public int GetIndexOfLastPart()
    {
        return (GetIndexOfMainPart() + GetNumberOfMainParts());
    }

    /// <summary>
    /// Returns the start index of the ramp part.
    /// </summary>
    /// <returns>
    /// An Int32 value.
    /// </returns>
    public int GetIndexOfRampPart()
    {
        return (GetIndexOfLastPart() + GetNumberOfLastParts());
    }

    /// <summary>
    /// Returns the number of parts of the begin part.
    /// </summary>
    /// <returns>
    /// An Int32 value.
    /// </returns>
    public int GetNumberOfBeginParts()
    {
        // The begin part exists only for a flat first part, and then always as one part. Otherwise
        // it takes no index.
        return (FirstPart.isFlat ? 1 : 0);
    }

    /// <summary>
    /// Returns the number of first parts.
    /// </summary>
    /// <returns>
    /// An Int32 value.
    /// </returns>
    public int GetNumberOfFirstParts()
    {
        return FirstPart.numberOfTerrainParts;
    }

    /// <summary>
    /// Returns the number of parts of the main part.
    /// </summary>
    /// <returns>
    /// An Int32 value.
    /// </returns>
    public int GetNumberOfMainParts()
    {
        return MainPart.numberOfTerrainParts;
    }

    /// <summary>
    /// Returns the number of parts of the last part.
    /// </summary>
    /// <returns>
    /// An Int32 value.
    /// </returns>
    public int GetNumberOfLastParts()
    {
        return LastPart.numberOfTerrainParts;
    }

    /// <summary>
    /// Returns the number of ramp parts.
    /// </summary>
    /// <returns>
    /// An Int32 value.
    /// </returns>
    public int GetNumberOfRampParts()
    {
        return RampPart.numberOfTerrainParts;
    }

    #endregion

    /// <summary>
    /// Contains all indices of all terrain objects.
    /// </summary>
    [Serializable]
    public class TerrainKindIntervals
    {
        /// <summary>
        /// Each field is a start index. A range ends where the next begins, and totalCount ends the
        /// ramp range.
        /// </summary>
        public int beginIndex;
        public int firstIndex;
        public int mainIndex;
        public int lastIndex;
        public int rampIndex;
        public int totalCount;
    }

}
