using UnityEngine;

/// <summary>
/// The tutorial in the main menu: a row of pages.
/// </summary>
public class Tutorialmenu : MonoBehaviour {

	//-------------------------------------------------------------------------
	// Public Members
	//-------------------------------------------------------------------------
	public GameObject[] pages;

	//-------------------------------------------------------------------------
	/// <summary>
	/// Shows the first page and hides the others.
	/// </summary>
	public void ResetTutorial() {
		for (int n = 0; n < pages.Length; n++)
			pages[n].SetActive(n == 0);
	} // ResetTutorial

} // Tutorialmenu
