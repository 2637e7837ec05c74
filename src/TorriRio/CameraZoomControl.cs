/*
 * Moves the main camera between authored anchor transforms by a continuous zoomLevel driven by the
 * scroll wheel and step keys, smoothing position and rotation and setting the field of view. The
 * current level's CameraMode then decides whether the hideInFirstPerson objects are shown.
 * OnEnable only looks up the camera and warns; Update retries the lookup, and OnDisable shows
 * every hidden object again.
 */
using UnityEngine;

namespace TorriRio {
public class CameraZoomControl : Player_LocalMonoBehaviour {
	[SerializeField]
	private string mouseAxis = "Mouse ScrollWheel";
	[SerializeField]
	private KeyCode stepUp = KeyCode.PageUp;
	[SerializeField]
	private KeyCode stepDown = KeyCode.PageDown;
	[SerializeField]
	private float cameraSmoothTime = 0.01f;
	[SerializeField]
	private GameObject[] hideInFirstPerson = new GameObject[0];

	[System.Serializable]
	class CameraState {
		public Transform anchor;
		public float fov = 60;
		public CameraMode mode = CameraMode.ThirdPerson;
		public bool smoothTransition = true;
	}
	[SerializeField] private CameraState[] cameraZoomLevels;
	
	public enum CameraMode {
		FirstPerson,
		ThirdPerson
	}

	private CameraMode mode;
	public CameraMode Mode() { return mode; }

	private Transform target;

	public float zoomLevel = 0;

	private Vector3 translateVelocity;
	private Quaternion rotateVelocity;

	
	private void OnEnable()
	{
		if (Camera.main != null)
			target = Camera.main.transform; // get the camera the player controls

		if (cameraZoomLevels == null || cameraZoomLevels.Length == 0)
		{
			Debug.LogWarning("Camera has no zoom levels defined, skipping zoom logic.");
		}

		if (target == null)
		{
			Debug.LogWarning("No active camera, skipping zoom logic.");
		}
	}

	private void OnDisable() {
		for (int i = 0; i < hideInFirstPerson.Length; i++) {
			hideInFirstPerson [i].SetActive (true);
		}
	}
	private void Update()
	{
		if (target == null)
		{
			if (Camera.main != null)
				target = Camera.main.transform; // get the camera the player controls
		}
		if (!PlayerStateInfo.isInMenu) {

			if (cameraZoomLevels == null || cameraZoomLevels.Length == 0 || target == null) return;
			// Scrolling forward lowers zoomLevel, while the step keys move a whole level per
			// press.
			zoomLevel -= Input.GetAxis (mouseAxis);
			if (Input.GetKeyDown (stepDown)) zoomLevel--;
			if (Input.GetKeyDown (stepUp)) zoomLevel++;
			// Clamped to 0 through the last index, so levels 0 to n−1 are always valid array
			// indices.
			zoomLevel =
				Mathf.Clamp (zoomLevel, 0, cameraZoomLevels.Length - 1);
			// The integer part picks the current level, e.g. zoomLevel 1.3 gives index 1 with a
			// blend toward level 2; at the top level there is no next level, so the else branch is
			// taken.
			int index = (int)zoomLevel;
			float interpolationTime = Math.Fract (zoomLevel);
			var state = cameraZoomLevels [index];
			// Blends anchor position, rotation and FOV between the two neighbouring levels, or,
			// without smoothTransition, snaps to whichever level is nearer once the fraction
			// reaches 0.5.
			if (index < cameraZoomLevels.Length - 1 && interpolationTime > 0) {
				if (state.smoothTransition) {
					var otherState = cameraZoomLevels [index + 1];
					Vector3 pos = Vector3.Lerp (state.anchor.position, otherState.anchor.position, interpolationTime);
					target.position = Vector3.SmoothDamp (target.position, pos, ref translateVelocity,
						cameraSmoothTime);
					Quaternion rot =
						Quaternion.Slerp (state.anchor.rotation, otherState.anchor.rotation, interpolationTime);
					target.rotation = Math.SmoothDamp (target.rotation, rot, ref rotateVelocity, cameraSmoothTime);
					target.GetComponent<Camera> ().fieldOfView = Mathf.Lerp (state.fov, otherState.fov, interpolationTime);
				}
				else {
					if (interpolationTime >= 0.5f) state = cameraZoomLevels [index + 1];
					target.position = Vector3.SmoothDamp (target.position, state.anchor.position, ref translateVelocity,
						cameraSmoothTime);
					target.rotation = Math.SmoothDamp (target.rotation, state.anchor.rotation, ref rotateVelocity,
						cameraSmoothTime);
					target.GetComponent<Camera> ().fieldOfView = state.fov;
				}
			}
			else {
				target.position = Vector3.SmoothDamp (target.position, state.anchor.position, ref translateVelocity, cameraSmoothTime);
				target.rotation = Math.SmoothDamp (target.rotation, state.anchor.rotation, ref rotateVelocity, cameraSmoothTime);
				target.GetComponent<Camera> ().fieldOfView = state.fov;
			}
			// Mode only changes outside menus, but the visibility loop below still runs every
			// frame using the last mode.
			mode = state.mode;
		}

		for (int i = 0; i < hideInFirstPerson.Length; i++) {
			hideInFirstPerson [i].SetActive (mode != CameraMode.FirstPerson);
		}
	}
}
}
