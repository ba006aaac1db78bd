using UnityEngine;

/// <summary>
/// An FuelCanisterHandler script which should be attached to a level on Globallevel.
/// It is used for playing effects amd registering all canisters in a scene.
/// </summary>
public class FuelCanisterHandler : MonoBehaviour {

    public ParticleSystem collectingPS;

    public FuelIndicator fuelIndicator;

    private FuelCanister[] canister;
    private SoundsCollection soundsCollection;

    private int numberOfCanister = 0;
    private int numberOfCollectedCanister = 0;

    /// <summary>
    /// The amount of fuel which is filled to the fuel indicator by picking up.
    /// </summary>
    public float fillPercent = 0.25f;

    /// <summary>
    /// Number of total canisters.
    /// </summary>
    public int NumberOfCanister
    {
        get { return numberOfCanister; }
    }

    /// <summary>
    /// Number of collected canisters.
    /// </summary>
    public int NumberOfCollectedCanister
    {
        get { return numberOfCollectedCanister; }
    }

    private void Start()
    {
        PrepareCanisterForNewLevel();
    }

    /// <summary>
    /// Announces from the canister script to the canister handler. If canister is colliding, play some effects and
    /// filling the fuel indicator.
    /// </summary>
    /// <param name='canister'>
    /// Canister.
    /// </param>
    public void OnCollectingCanister(FuelCanister canister)
    {
        // Each canister reports at most once per level because of its own collided flag.
        numberOfCollectedCanister++;

        // fuelIndicator is used without a null check, so it has to be assigned in the inspector.
        // Each pickup fills by fillPercent, 0.25 by default.
        fuelIndicator.FillIndicator(fillPercent);

        if (soundsCollection)
            soundsCollection.PlaySoundFx(SoundsCollection.SoundType.Canister);

        // The shared effect is moved to the collected canister before playing, so only one burst
        // shows at a time.
        if (collectingPS != null)
        {
            collectingPS.transform.position = canister.transform.position;
            collectingPS.Play(true);
        }
    }

    /// <summary>
    /// Call this function for each level start to refresh all canisters and registering all informations about them.
    /// </summary>
    public void PrepareCanisterForNewLevel()
    {
        // the canisters collected before deactivated themselves and wouldn't be found
        for (int i = 0; canister != null && i < canister.Length; i++)
            if (canister[i] != null)
                canister[i].gameObject.SetActiveRecursively(true);
        // Replaces the previous array. Canisters that are still inactive here are not found, so
        // they are neither prepared nor counted.
        canister = FindObjectsOfType(typeof(FuelCanister)) as FuelCanister[];

        for (int i = 0; i < canister.Length; i++)
            canister[i].PrepareCanister(this);

        // Total and collected counts are reset together for the new level.
        numberOfCanister = canister.Length;
        numberOfCollectedCanister = 0;

        // May be null. No pickup sound plays then.
        soundsCollection = FindObjectOfType(typeof(SoundsCollection)) as SoundsCollection;
    }

}
