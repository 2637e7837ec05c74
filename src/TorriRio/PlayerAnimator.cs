/*
 * Drives the character Animator from movement mode, camera yaw and number-key emotes. The model
 * turns toward the camera yaw while moving, or once the view swings past headThreshold, and stops
 * within 1°; until then two animator layers weight a head turn. A static dictionary fakes animator
 * triggers as float parameters that fall back to 0 after being set.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TorriRio {
public class PlayerAnimator : Player_LocalMonoBehaviour {
	[SerializeField]
	private PlayerMovement mover;
	[SerializeField]
	private Animator animator;

	[SerializeField]
	private Transform cameraYaw;
	[SerializeField]
	private Transform modelTransform;
	
	[SerializeField]
	private float headThreshold = 45;

	bool modelRotating = false;
	Quaternion modelAngularVelocity;
	
	[SerializeField]
	private float modelSmoothTime = 0.1f;

	/// <summary>
	/// Shared by every instance; each value is pushed to the animator by UpdateTrigges.
	/// </summary>
	public static Dictionary<string, float> fakeTrigges = new Dictionary<string, float>();
	public static void SetTrigger(string trigger) {
		// It's better if no more than one of these can happen at the same time:
		if (trigger == "EnterCar") {
			fakeTrigges["ExitCar"] = 0;
		}
		else if (trigger == "ExitCar") {
			fakeTrigges["EnterCar"] = 0;
		}
		// EnterCar and ExitCar clear each other first so both never read as active together.
		fakeTrigges [trigger] = 1;
	}
	public static void UpdateTrigges(Animator animator) {
		// Iterates a copy of the keys because the loop writes back into the same dictionary.
		foreach (var key in new List<string> (fakeTrigges.Keys)) {
			var val = fakeTrigges [key];
			animator.SetFloat (key, val);
			// Drops 5 per second, so a trigger set to 1 reaches 0 after about 0.2 seconds.
			val -= Time.deltaTime * 5; // This is playing fast and loose. the forced trigger may unset in the backend code
			fakeTrigges [key] = Mathf.Clamp01 (val);
		}
	}

	public Transform ModelTransform() { return modelTransform; }

	private void Update() {
		if (!PlayerStateInfo.isInMenu) {
			DoEmotes();
		}
		// Signed angle from the model's facing to the camera yaw: the cross product's y is
		// positive when the camera points to the model's right.
		float alignment = MathUtil.ModAngle (Vector3.Angle (modelTransform.forward, cameraYaw.forward));
		if (alignment != 0) {
			alignment *= Mathf.Sign(Vector3.Cross(modelTransform.forward, cameraYaw.forward).y);
		}
		// A dance keeps the body still and zeroes the head-turn layers.
		if(IsDancing()) {
			alignment = 0;
		}
		var moveMode = mover.MoveMode();
		if (moveMode != PlayerMovement.EMoveMode.Stand)
			modelRotating = true;
		if (modelRotating) {
			modelTransform.rotation = Math.SmoothDamp(modelTransform.rotation,
				cameraYaw.rotation,
				ref modelAngularVelocity,
				modelSmoothTime);
			alignment = MathUtil.ModAngle (Vector3.Angle (modelTransform.forward, cameraYaw.forward));
			if (alignment != 0) {
				alignment *= Mathf.Sign(Vector3.Cross(modelTransform.forward, cameraYaw.forward).y);
			}
			if (Mathf.Abs(alignment) < 1) {
				modelRotating = false;
			}
		}
		else {
			if (alignment > headThreshold || alignment < -headThreshold) {
				modelRotating = true;
			}
		}

		// Layer 1 weights a turn to the left and layer 2 a turn to the right, each reaching full
		// weight at 90°.
		animator.SetLayerWeight (1, Mathf.Clamp01 (-alignment / 90));
		animator.SetLayerWeight (2, Mathf.Clamp01 (alignment / 90));
		// Speed is the move mode's enum value halved.
		animator.SetFloat("Speed", (int)moveMode*0.5f);
		if (moveMode != PlayerMovement.EMoveMode.Stand) {
			animator.SetFloat ("Dance", 0);
		}
	}

	int ParseEmoteButton() {
		for (int i = 0; i < 10; i++) {
			// Keypad and top-row digits both count, and digit 0 returns 1 so that 0
			// can mean no key.
			if (Input.GetKeyDown (KeyCode.Keypad0 + i) | Input.GetKeyDown (KeyCode.Alpha0 + i)) {
				return i + 1;
			}
		}
		return 0;
	}

	public bool IsEmoting() {
		return animator.GetCurrentAnimatorStateInfo (0).IsName ("Emotes");
	}

	bool IsDancing() {
		return animator.GetCurrentAnimatorStateInfo (0).IsName ("Dances");
	}

	void DoEmotes() {
		int emoteId = ParseEmoteButton ();
		if (emoteId != 0) {
			// Holding Run turns a digit into a dance instead of an emote, and a dance stops the
			// model turning.
			if (Input.GetButton("Run")) {
				animator.SetFloat ("Dance", emoteId);
				animator.SetFloat ("Emote", 0);
				SetTrigger ("StartDance");
				modelRotating = false;
			} else {
				animator.SetFloat ("Emote", emoteId);
				animator.SetFloat ("Dance", 0);
				SetTrigger ("StartEmote");
			}
		}
	}
}
}
