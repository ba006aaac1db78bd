using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The local leaderboard: the best score of each player. The SavegameHandler loads and saves its scores.
/// </summary>
public class GameCenterStart {

	public class ScoreItem
	{
		public string userName;
		public string scoreText;
	}

	/// <summary>
	/// The one leaderboard, existing before any Awake.
	/// </summary>
	public static readonly GameCenterStart Instance = new GameCenterStart();

	/// <summary>
	/// Player name -> best score.
	/// </summary>
	public Dictionary<string, long> Scores = new Dictionary<string, long>();

	#region Public Methods
	//-------------------------------------------------------------------------
	/// <summary>
	/// Keeps the score for the current player if it is the player's best.
	/// </summary>
	public void ReportHighScore(int score) {
		long best;
		if (!Scores.TryGetValue(HillrideHandler.playerName, out best) || score > best)
			Scores[HillrideHandler.playerName] = score;
	} // ReportHighScore

	//-------------------------------------------------------------------------
	/// <summary>
	/// Returns the players' scores, best first.
	/// </summary>
	public ScoreItem[] GetScores() {
		List<ScoreItem> items = new List<ScoreItem>();

		foreach (KeyValuePair<string, long> kp in Scores.OrderByDescending(score => score.Value)) {
			ScoreItem item = new ScoreItem();
			item.userName = kp.Key;
			item.scoreText = kp.Value.ToString("#,0", StoryState.scoreFormat);
			items.Add(item);
		}

		return items.ToArray();
	} // GetScores
	#endregion

} // GameCenterStart
