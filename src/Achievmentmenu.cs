/*
 * Builds one prefab instance per entry of the scene's AchievmentList under a UIGrid and colors
 * each one by the matching AchievmentState entry. CreateItems destroys any earlier instances and
 * instantiates fresh ones. UpdateItemStates writes localized text, a color and an icon into each
 * instance's AchievmentItem. Both first call SearchHandler, which finds and caches the two scene
 * objects, and both do nothing while no AchievmentState exists. List entries, state entries and
 * instances are matched only by array index.
 */
using UnityEngine;

public class Achievmentmenu : MonoBehaviour {

	public GameObject itemPrefab = null;
	public Color unlockedItemColor = new Color();
	public Color lockedItemColor = new Color();
	public UIGrid gridRoot = null;
	public string lockedIconName = null;

	private GameObject[] items = null;
	private AchievmentState achievmentState = null;
	private AchievmentList achievmentList = null;
	private bool itemsAreCreated = false;

	void Start () {
		this.CreateItems();

		this.UpdateItemStates();
	}

	/// <summary>
	/// Each time the menu is shown, texts and colors are refreshed, but the instances are built
	/// only once.
	/// </summary>
	void OnEnable() {
		if (!this.itemsAreCreated)
			this.CreateItems();
		this.UpdateItemStates();	
	}

	public void CreateItems() {
		this.SearchHandler();

		if (this.achievmentState == null)
			return;

		// destroy old prefabs
		if (this.items != null) {
			for (int i = 0; i < this.items.Length; ++i) {
				// DestroyImmediate removes the old rows now rather than at frame end, so only the
				// new rows sit under the grid when it repositions.
				DestroyImmediate(this.items[i]);
			}
		}

		// create new prefabs
		this.items = new GameObject[this.achievmentList.achievments.Length];
		
		for (int i = 0; i < this.achievmentList.achievments.Length; ++i) {
			// Each instance is named from its index and kind, e.g. index 3 gives "3 - " followed
			// by the kind's name.
			this.items[i] = Global.InstantiateObject(
				this.itemPrefab, 
				this.gridRoot.gameObject,
				string.Empty + i + " - " + this.achievmentList.achievments[i].kind.ToString()
			);
		}

		this.itemsAreCreated = true;
		// Flags the UIGrid to lay out its new children.
		this.gridRoot.repositionNow = true;
	}

	public void UpdateItemStates() {
		this.SearchHandler();

		if (this.achievmentState == null)
			return;


		// update all items
		for (int i = 0; i < this.items.Length; ++i) {

			// search corresponding achievment
			AchievmentList.Item achievment = this.achievmentList.achievments[i];
			// The state array is read at the same index as the list, so both need at least as many
			// entries as there are items.
			bool achievmentDone = this.achievmentState.achievments[i].done;

			AchievmentItem item = this.items[i].GetComponent<AchievmentItem>();

			item.title.text = LocaHandler.GetText(achievment.title);

			// Done entries show the unlocked text and their own icon in the unlocked color; the
			// others show the locked text and the shared locked icon in the locked color.
			if (achievmentDone) {
				item.description.text = LocaHandler.GetText(achievment.unlockedDescription);
				item.title.color = unlockedItemColor;
				item.icon.spriteName = achievment.iconName;
				item.description.color = unlockedItemColor;
			}
			else {
				item.description.text = LocaHandler.GetText(achievment.lockedDescription);
				item.title.color = lockedItemColor;
				item.icon.spriteName = lockedIconName;
				item.description.color = lockedItemColor;
			}
		}
	}

	public void OnGameCenter() {
	}

	/// <summary>
	/// Each object is looked up only while its cached reference is still null, so later calls reuse
	/// the components already found.
	/// </summary>
	private void SearchHandler() {
		// search handler
		if (this.achievmentState == null)
			this.achievmentState = FindObjectOfType(typeof(AchievmentState)) as AchievmentState;

		if (achievmentList == null)
			achievmentList = FindObjectOfType(typeof(AchievmentList)) as AchievmentList;
	}

}
