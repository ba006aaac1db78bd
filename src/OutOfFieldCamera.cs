/*
 * Each frame, places this camera at characterObject's position plus deltaPosition and aims it at
 * that position plus deltaLookAt.
 */
using UnityEngine;


	public class OutOfFieldCamera : MonoBehaviour { 
		//Position of the Camera in RelPos
		public GameObject characterObject;
		public Vector3 deltaPosition = new Vector3(0,0,0);
		public Vector3 deltaLookAt = new Vector3(0,0,0);

		void Start () {
	
		}
		
		void Update () {
			UpdateTransform();
		}

		private void UpdateTransform(){
			// The position is set before LookAt, so the aim is computed from the new position.
			transform.position = characterObject.transform.position+deltaPosition;
			transform.LookAt(characterObject.transform.position+deltaLookAt);
		}
	}
