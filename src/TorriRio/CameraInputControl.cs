/*
 * Turns mouse movement into camera look while no menu is open, applying pitch as an absolute local
 * rotation on one transform and yaw as an incremental turn on another. Pitch is kept in its own
 * field and clamped to pitchLimits through MathUtil.ClampAngle.
 */
using UnityEngine;

namespace TorriRio {
public class CameraInputControl : Player_LocalMonoBehaviour {
	[SerializeField]
	private Transform cameraYaw;
	[SerializeField]
	private Transform cameraPitch;

	[SerializeField]
	public float pitchSpeed = -360;
	[SerializeField]
	public float yawSpeed = 720;
	[SerializeField]
	private Vector2 pitchLimits = new Vector2(-45, 75);

	float pitch;

	private float _mouseXSensitivity;
	private float mouseXSensitivity {
		get {
			// A stored value of 0 is treated as not loaded, so it is read from PlayerPrefs again
			// on every access.
			if (_mouseXSensitivity == 0)
				_mouseXSensitivity = PlayerPrefs.GetFloat ("MouseXSensitivity");
			return _mouseXSensitivity;
		}
	}

	private float _mouseYSensitivity;
	private float mouseYSensitivity
	{
		get
		{
			if (_mouseYSensitivity == 0)
				_mouseYSensitivity = PlayerPrefs.GetFloat ("MouseYSensitivity");
			return _mouseYSensitivity;
		}
	}

	private void OnEnable()
	{
		if (cameraYaw == null || cameraPitch == null)
		{
			Debug.LogWarning("Camera yaw & pitch transforms need to be assigned.");
			return;
		}
	
		// eulerAngles.x comes back in 0 to 360, so a tilt of −10° is read as 350 before ClampAngle
		// sees it.
		pitch = cameraPitch.localRotation.eulerAngles.x;
	}

	private void Update()
	{
		if (cameraYaw == null || cameraPitch == null) return;
		if (!PlayerStateInfo.isInMenu) {
			float mouseYAxis = Input.GetAxis("Mouse Y") // Vertical Look Axis
			                   * Time.deltaTime
			                   * pitchSpeed;
			pitch = MathUtil.ClampAngle (pitch + mouseYAxis, pitchLimits);
			cameraPitch.localRotation = Quaternion.Euler (pitch, 0, 0);

			float mouseXAxis = Input.GetAxis ("Mouse X")
			                   * Time.deltaTime * yawSpeed;
			cameraYaw.Rotate (new Vector3 (0, mouseXAxis, 0));
		}
	}
}
}
