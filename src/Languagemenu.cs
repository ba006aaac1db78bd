/*
 * Builds the language picker. UpdateItems destroys the previous buttons, then creates one
 * itemPrefab under gridRoot for each language from LocaHandler. It sets each button's language,
 * its label and its flag sprite, and finally asks the grid to reposition. This runs on Start, and
 * again on OnEnable when LocaHandler's update flag is set.
 */
using UnityEngine;

public class Languagemenu : MonoBehaviour {
	
	//=========================================================================
	// Public members
	//=========================================================================		
	public 		 UIGrid 			gridRoot;
	public 		 GameObject 		itemPrefab;

	//-------------------------------------------------------------------------
	// Private members
	//-------------------------------------------------------------------------
	private 	 GameObject[] 		items;
	private		 LanguageFlagAssigner flagAssigner;
	
	//=========================================================================
	void Start () {
	
		UpdateItems();
		
	} // Start
	
	//=========================================================================
	void OnEnable() {
		
		if(LocaHandler.GetLanguagemenuUpdateFlag()) {
			UpdateItems();
		}
		
	} // OnEnable
	
	//=========================================================================
	public void UpdateItems() {

		if(items != null) {
			for(int n = 0; n < items.Length; n++) {
				// DestroyImmediate removes the old items at once, so they are no longer children
				// of gridRoot when the grid repositions with the new ones.
				DestroyImmediate(items[n]);
			}
		}

		SystemLanguage[] languageList = LocaHandler.GetLanguageList();
		
		if(flagAssigner == null) {
			// Fetched once and cached for later rebuilds.
			flagAssigner = LocaHandler.GetFlagAssigner();
		}
		
		items = new GameObject[languageList.Length];
		
		for(int n = 0; n < languageList.Length; n++) {
			// The object name starts with the index: the first item for English is named "0
			// English (Button)".
			GameObject item = Global.InstantiateObject(itemPrefab, gridRoot.gameObject, string.Empty + n + " " + languageList[n].ToString() + " (Button)");
			
			LanguageButton languageButton = item.GetComponent<LanguageButton>();
			languageButton.language 		= languageList[n];
			languageButton.buttonLabel.text = languageList[n].ToString();
			languageButton.buttonIcon.spriteName = flagAssigner.GetSpriteNameByLanguage(languageList[n]);
			
			
			items[n] = item;
		}
		
		gridRoot.repositionNow = true;
		
	} // UpdateItems
	
} // Languagemenu
