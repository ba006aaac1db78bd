/*
 * One entry of the language list: on click it finds the scene's MainmenuHandler and sends it
 * functionName with this button's language.
 */
using UnityEngine;

public class LanguageButton : MonoBehaviour {

	//=========================================================================
	// Public members
	//=========================================================================
	public UILabel buttonLabel;
	public UISprite buttonIcon;
	public SystemLanguage language 		= SystemLanguage.English;
	public string functionName			= "";
	
	//=========================================================================
	public void OnButtonClick() {
		
		// Nothing happens when the scene has no MainmenuHandler or that object has no method named
		// functionName.
		MainmenuHandler mainmenuHandler = FindObjectOfType(typeof(MainmenuHandler)) as MainmenuHandler;
		
		if(mainmenuHandler != null) {
			mainmenuHandler.gameObject.SendMessage(functionName, language, SendMessageOptions.DontRequireReceiver);
		}
		
	} // OnButtonClick
	
} // LanguageButton
