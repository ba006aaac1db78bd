using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An coin handler script which should be attached to a level on Globallevel.
/// It is used for playing effects amd registering all coins in a scene.
/// Highscore of an level is encreased when picking up coins.
/// </summary>
public class CoinHandler : MonoBehaviour {

    public ParticleSystem collectingPS;

    private HighscoreHandler highscore;

    private Coin[] coins;
    private CharacterController characterController;
    private SoundsCollection soundsCollection;
    private AchievmentHandler achievmentHandler;

    private int numberOfCoins = 0;
    private int numberOfCollectedCoins = 0;

    private List<Coin> animatingCoins = new List<Coin>();

    public float aniVx = 2.0f;
    public float aniVy = 6.0f;
    public float aniGrav = -30.0f;
    public float aniLife = 0.8f;
    public float aniRotation = 720.0f;


    /// <summary>
    /// Number of total coins.
    /// </summary>
    public int NumberOfCoins
    {
        get { return numberOfCoins; }
    }

    /// <summary>
    /// Number of collected coins.
    /// </summary>
    public int NumberOfCollectedCoins
    {
        get { return numberOfCollectedCoins; }
    }

    #region MonoBehaviour Methods

    private void Start()
    {
        SearchAchievmentHandler();
        SearchHighscore();
        PrepareCoinsForNewLevel();
    }

    private void Update()
    {
        // Debug-only keys that add fixed amounts of coin score.
        if ((highscore != null) && HillrideDebugMode.isDebug)
        {
            if (Input.GetKeyDown(KeyCode.Y))
                highscore.AddScore(Highscore.AddScoreKind.coins, 1000.0f);

            if (Input.GetKeyDown(KeyCode.X))
                highscore.AddScore(Highscore.AddScoreKind.coins, 100.0f);

            if (Input.GetKeyDown(KeyCode.C))
                highscore.AddScore(Highscore.AddScoreKind.coins, 10.0f);

            if (Input.GetKeyDown(KeyCode.V))
                highscore.AddScore(Highscore.AddScoreKind.coins, 1.0f);
        }

        // Iterates backwards so that RemoveAt does not shift the element that is checked next.
        for (int i = (animatingCoins.Count - 1); i >= 0; i--)
        {
            Coin coin = animatingCoins[i];
            
            // Destroyed coins compare equal to null in Unity. They are skipped but stay in the
            // list until the next level start clears it.
            if (coin != null)
            {
                if (!coin.UpdateAnimation())
                {
                    // Hidden rather than destroyed, so PrepareCoin can reactivate it for a later
                    // level.
                    coin.gameObject.SetActiveRecursively(false);
                    animatingCoins.RemoveAt(i);
                }
            }
        }
    }
    
    #endregion

    /// <summary>
    /// Announces from the coin script to the coin handler. If coin is colliding, play some effects and
    /// encrease coin collections and highscore.
    /// </summary>
    /// <param name='coin'>
    /// Coin.
    /// </param>
    public void OnCollectingCoin(Coin coin)
    {
        // Runs at most once per coin per level, because Coin checks its collided flag before
        // calling.
        numberOfCollectedCoins++;
        if (highscore != null)
            highscore.AddScore(Highscore.AddScoreKind.coins);

        if (characterController)
            characterController.ReportCoin();
        

        if (soundsCollection)
            soundsCollection.PlaySoundFx(SoundsCollection.SoundType.Coin);

        if (collectingPS != null)
        {
            collectingPS.transform.position = coin.transform.position;
            collectingPS.Play(true);
        }

        // From the next frame on, Update drives this coin's animation until UpdateAnimation
        // returns false.
        animatingCoins.Add(coin);
    }

    /// <summary>
    /// Call this function for each level start to refresh all coins and registering all informations about them.
    /// </summary>
    public void PrepareCoinsForNewLevel()
    {
        // the coins collected before were deactivated and wouldn't be found
        for (int i = 0; coins != null && i < coins.Length; i++)
            if (coins[i] != null)
                coins[i].gameObject.SetActiveRecursively(true);
        // Drops coins still animating from the previous level, so Update no longer touches them.
        animatingCoins.Clear();
        // FindObjectsOfType returns only active objects, which is why the reactivation loop above
        // has to run first.
        coins = FindObjectsOfType(typeof(Coin)) as Coin[];

        for (int i = 0; i < coins.Length; i++)
            coins[i].PrepareCoin(this);

        // Total and collected counts are reset together, so they always describe the same level.
        numberOfCoins = coins.Length;
        numberOfCollectedCoins = 0;

        // Looked up again on every level start. Either may be null, and OnCollectingCoin checks
        // both before use.
        characterController = FindObjectOfType(typeof(CharacterController)) as CharacterController;
        soundsCollection = FindObjectOfType(typeof(SoundsCollection)) as SoundsCollection;
    }

    private void SearchAchievmentHandler()
    {
        if (achievmentHandler == null)
            achievmentHandler = FindObjectOfType(typeof(AchievmentHandler)) as AchievmentHandler;
    }

    private void SearchHighscore()
    {
        // May be null. Score is then neither added on collection nor by the debug keys.
        highscore = FindObjectOfType(typeof(HighscoreHandler)) as HighscoreHandler;
    }

}
