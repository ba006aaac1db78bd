/*
 * Holds references to one achievement row's icon sprite, title label and description label.
 */
using UnityEngine;

public class AchievmentItem : MonoBehaviour {
	public UISprite icon = null;
	public UILabel title = null;
	public UILabel description = null;
}
