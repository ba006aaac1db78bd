using UnityEngine;

/// <summary>
/// Character controller of the car. Counts the collected coins and the bags on its roof and measures its airborne phases in a level.
/// </summary>
public class CharacterController : MonoBehaviour{
	#region public stuff
	#region public variables
	//public
	public GameObject[] bags;
	
	//public fields
	#region Read-Only Fields
	/// <summary>
	/// Gets the count of bags still on the roof.
	/// </summary>
	/// <value>The current life count.</value>
	public int CurrentLifeCount{
		// Only bags that are set and active themselves count; a removed or hidden bag is a lost
		// life.
		get{
			int count = 0;
			for(int i = 0; i < this.bags.Length; i ++){
				if(this.bags[i] != null && this.bags[i].activeSelf){
					count ++;
				}
			}
			return count;
		}
	}
	
	/// <summary>
	/// Gets the max jump height reached in the level.
	/// </summary>
	/// <value>The max jump height.</value>
	public float MaxJumpHeight{
		get{
			return maxJumpHeight;
		}
	}
	
	/// <summary>
	/// Gets the max time in air reached in the level.
	/// </summary>
	/// <value>The max time in air.</value>
	public float MaxTimeInAir{
		get{
			return maxTimeInAir;
		}
	}
	#endregion
	#endregion
	
	#region public methods
	/// <summary>
	/// Reports a collected coin.
	/// </summary>
	public void ReportCoin(){
		this.collectedCoins ++;
	}
	#endregion
	#endregion
	
	#region private stuff
	#region private variables
	//private
	private int collectedCoins = 0;						//the coins collected in the level
	private bool isInAir = false;
	private float takeOffHeight;						//the height when leaving the ground
	private float takeOffTime;							//the time when leaving the ground
	private float highestHeight;						//the highest height reached in the current airborne phase
	private float maxJumpHeight = 0;
	private float maxTimeInAir = 0;
	private int groundContacts = 0;						//the ground colliders touched (driving onto the next one touches it before leaving the last)
	#endregion
	
	#region private methods
	/// <summary>
	/// Raises the update event. Tracks the highest height while in air.
	/// </summary>
	private void Update(){
		if(this.isInAir && this.transform.position.y > this.highestHeight){
			this.highestHeight = this.transform.position.y;
		}
	}
	
	/// <summary>
	/// Raises the collision exit event. The car leaves the ground when it touches no other ground collider.
	/// </summary>
	private void OnCollisionExit(){
		// Clamped at zero so an exit without a matching enter can't leave the count negative.
		// Every collision counts, not just ground.
		this.groundContacts = System.Math.Max(this.groundContacts - 1, 0);
		if(this.groundContacts > 0){
			return;
		}
		this.isInAir = true;
		// Height is measured from take-off: leaving at y = 3 and peaking at 7.5 gives a jump of
		// 4.5.
		this.takeOffHeight = this.highestHeight = this.transform.position.y;
		this.takeOffTime = Time.time;
	}
	
	/// <summary>
	/// Raises the collision enter event. The car lands: the airborne phase is measured.
	/// </summary>
	private void OnCollisionEnter(){
		// Counted even when already grounded, so moving onto the next collider doesn't start an
		// airborne phase.
		this.groundContacts ++;
		if(!this.isInAir){
			return;
		}
		this.isInAir = false;
		if(this.highestHeight - this.takeOffHeight > this.maxJumpHeight){
			this.maxJumpHeight = this.highestHeight - this.takeOffHeight;
		}
		// Time in air is the gap between take-off and landing, e.g. leaving at 12.0 s and landing
		// at 13.5 s gives 1.5 s.
		if(Time.time - this.takeOffTime > this.maxTimeInAir){
			this.maxTimeInAir = Time.time - this.takeOffTime;
		}
	}
	#endregion
	#endregion
}
