/*
 * Detects when the character is above the top edge of camera3D's view. While it is, destObject and
 * cameraOof are switched on and the Car and Bags layers are removed from camera3D's culling mask;
 * all of this is reversed once the character is back in view. The same height is also offered as
 * text in meters or yards.
 */
using UnityEngine;

public class OutOfFieldController : MonoBehaviour { 
	public GameObject			character;
	public GameObject			destObject;
	public Camera				camera3D;
	public Camera				cameraOof;
	public Collider				stuntCollider;
	
	private bool				isGraphicsAcitve		= false;
	
	private LocaHandler			locaHandler;
	private int layerCarMask;
	
	public bool IsGraphicsAcitve { get { return this.isGraphicsAcitve; } }
	
	#region Unity Methods

	void Start() 
	{
		locaHandler = (LocaHandler)FindObjectOfType(typeof(LocaHandler));
		// Starts from the scene's current state, so the first Update switches things only on a
		// real change.
		isGraphicsAcitve = destObject.activeSelf;
		
		// A bit per layer; for example, layers 8 and 9 give 256 | 512 = 768.
		layerCarMask = 1<<LayerMask.NameToLayer("Car")|1<<LayerMask.NameToLayer("Bags");
		
	}
	
	void Update () 
	{

		
		UpdateActiveState();
	}
	
	#endregion
	
	#region Public Methods
	
	/// <summary>
	/// Casts a ray through the top-left screen corner and returns the point where it meets the
	/// plane z = 0. For example, origin z -10 and direction z 0.5 give scale 0.05, and the step of
	/// 20 lands on z = 0.
	/// </summary>
	public Vector3 GetTopScreenHeightPos()
	{
		Ray rayCenter = camera3D.ScreenPointToRay(new Vector3(0,Screen.height,0));
		float scale = rayCenter.direction.z / -rayCenter.origin.z;
		return rayCenter.origin + rayCenter.direction * (1/scale);
		
	}
	
	public int GetDisplayedHeight()
	{
		// Positive when the character is above the top edge of the view; rounded to whole world
		// units.
		return Mathf.RoundToInt(character.transform.position.y - GetTopScreenHeightPos().y);
	}
	
	public string GetDisplayedHeightString()
	{
		bool showMeters = true;
		
		// Only English uses yards; if LocaHandler is missing, meters are shown.
		if( locaHandler != null && locaHandler.currentLanguage == SystemLanguage.English )
			showMeters = false;
		
		if( showMeters )
		{
			return "" + GetDisplayedHeight() + "m";
		}
		else
		{			
			// 1.09361329 yards per meter; for example, 10 units give 10.94, shown as "11yd".
			float yards = ( character.transform.position.y - GetTopScreenHeightPos().y ) * 1.09361329f;
			int roundedYards = Mathf.RoundToInt(yards);
			
			return "" + roundedYards + "yd";
		}
	}
	
	#endregion
	
	#region Private Methods
	
	private void UpdateActiveState()
	{
		int displayedHeight = GetDisplayedHeight();
		
		bool oldValue = isGraphicsAcitve;
		// Only a rounded height above 0 counts, so 0.4 units above the edge still counts as inside
		// the view.
		isGraphicsAcitve = displayedHeight > 0;
		
		// Objects and the mask are touched only when the state flips, not every frame.
		if( isGraphicsAcitve != oldValue )
		{
			destObject.SetActive(isGraphicsAcitve);
			cameraOof.gameObject.SetActive(isGraphicsAcitve);
			
			if( isGraphicsAcitve == true )
			{
				camera3D.cullingMask  &= ~layerCarMask;
			}
			else
			{
				camera3D.cullingMask  |= layerCarMask;
			}
		}
	}
	#endregion
}
