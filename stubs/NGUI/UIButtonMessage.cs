// Stands in for NGUI's UIButtonMessage. Own code written from the calls in src/.
using UnityEngine;

/// <summary>On its trigger it sends functionName, with its own gameObject, to target (its own object when null), and with includeChildren to target's children too.
/// The host only touches (OnClick), so OnClick is the trigger that fires here.</summary>
public class UIButtonMessage : MonoBehaviour {
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;

	void OnClick() {
		if (trigger == Trigger.OnClick) Send();
	}

	void Send() {
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject go = target != null ? target : gameObject;
		if (includeChildren) {
			foreach (Transform t in go.GetComponentsInChildren<Transform>())
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		} else {
			go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
