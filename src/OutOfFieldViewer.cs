/*
 * Keeps this object above the car's horizontal screen position in camera2D's space, at the fixed
 * height heightOffset, and writes the out-of-view height text into meterLabel. It runs in
 * LateUpdate, after all Update calls, so it reads the car position for the current frame.
 */
using UnityEngine;

	public class OutOfFieldViewer : MonoBehaviour { 
		public CharacterController		characterController;
		public CharacterCamera			characterCamera;
		public OutOfFieldController		oofController;
		public Camera camera3D;
		public Camera camera2D;
		public UILabel					meterLabel;


		private float cameraTopHeight = 1;
		public float heightOffset = 5;
		private float carPosXIn2D = 1;

		public float CarPosXIn2D { get { return carPosXIn2D; } set {carPosXIn2D = value;}}
		public float CameraTopHeight { get { return cameraTopHeight; } set { cameraTopHeight = value;}}

		#region Unity Methods

		void LateUpdate () {

			// Converts the car's world position to screen space in camera3D, then from that screen
			// point into camera2D's world space.
			Vector3 carPos = camera3D.WorldToScreenPoint( characterController.transform.position );
			Vector3 carPosIn2d = camera2D.ScreenToWorldPoint( carPos );
			
			
			// Only x follows the car; y and z are fixed in the parent's space.
			transform.localPosition = new Vector3(carPosIn2d.x, heightOffset, 0);
			
			meterLabel.text = "" + oofController.GetDisplayedHeightString();
		}
		
		#endregion
		
	}
