/*
 * Plays particle effects and a clip on a shared AudioSource while configured input buttons are
 * held, with an optional hold limit and cooldown for each entry. The owning client runs Tick on
 * every Function from button input in Update, and Photon serializes each isActive flag; remote
 * copies only copy those flags onto their particles. Awake calls Suspend first, which gives every
 * entry the shared AudioSource before any Tick uses it.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorriRio {
[RequireComponent(typeof(PhotonView))]
public class BodilyFunction : MonoBehaviourPunCallbacks, IPunObservable
{
	[SerializeField]
	private AudioSource audioSource;
	public float maxVolume = 1f;
	/// <summary>
	/// True when offline or when this client owns the PhotonView, so single-player input still
	/// works.
	/// </summary>
	bool isLocalPlayer => !PhotonNetwork.IsConnected || photonView.IsMine;

	[System.Serializable] 
	class Function
	{
		[Tooltip("The button to hold to emit particles")]
		public string inputName = "";
		[Tooltip("The particles to control")]
		public ParticleSystem fluid = null;
		[Tooltip("For how long you can keep going without releasing thre button")]
		public float maxDuration;
		[Tooltip("How long it takes to be allowed to re-press the button")]
		public float timeout;
		[HideInInspector]
		public bool isActive = false;
		[HideInInspector]
		public float activeTimer;
		[HideInInspector]
		public float inactiveTimer;
		public AudioClip sfxLoop;
		[HideInInspector]
		public AudioSource audioSource;

		public void Tick(bool wantsActive, float volume)
		{
			// With a positive maxDuration, e.g. 3 with timeout 2: holding for 3 seconds stops the
			// effect; releasing for more than 2 seconds clears activeTimer for a fresh 3 seconds,
			// while releasing after only 1 second and re-pressing sooner resumes with 2 seconds
			// left.
			if (maxDuration > 0)
			{
				if (!wantsActive) isActive = false;

				if (isActive)
				{
					activeTimer += Time.deltaTime;
					if (activeTimer > maxDuration) isActive = false;
				}
				else
				{
					if (!wantsActive) inactiveTimer += Time.deltaTime;
					if (inactiveTimer > timeout) activeTimer = 0f;
					if (wantsActive && activeTimer < maxDuration)
					{
						isActive = true;
						inactiveTimer = 0;
					}
				}
			}
			else {
				// A maxDuration of zero or less makes the effect follow the button directly.
				isActive = wantsActive;
			}
			// Comparing with the particle state means Play only runs on the change of state, not
			// every frame; the volume is applied only at that moment.
			if (isActive != fluid.isEmitting)
			{
				if (isActive) {
					fluid.Play ();
					audioSource.clip = sfxLoop;
					// The clip loops only when there is no hold limit.
					audioSource.loop = maxDuration == 0;
					audioSource.time = 0;
					audioSource.volume = volume;
					audioSource.Play ();
				}
				else {
					fluid.Stop ();
					audioSource.Stop ();
				}
			}
		}

		/// <summary>
		/// Remote copies drive particles from the synced flag and play no audio.
		/// </summary>
		public void TickNetworked()
		{
			if (isActive != fluid.isEmitting)
			{
				if (isActive)
					fluid.Play ();
				else
					fluid.Stop ();
			}
		}
	}

	[SerializeField]
	Function[] functions = new Function[0];

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
		// Writes one bool per entry in array order, so every client needs the same functions array
		// for the reads to line up.
		for (int i = 0; i < functions.Length; i++) {
			if (stream.IsWriting) {
				stream.SendNext(functions[i].isActive);
			} else {
				functions[i].isActive = (bool)stream.ReceiveNext();
			}
		}
	}

	public void Suspend()
	{
		for (int i = 0; i < functions.Length; i++)
		{
			functions[i].fluid.Stop();
			// Starting inactiveTimer at timeout keeps the cooldown from adding a wait before the
			// first press.
			functions[i].inactiveTimer = functions [i].timeout;
			functions[i].audioSource = audioSource;
		}
	}

	void Awake(){
		Suspend ();
		// PlayerPrefs.GetFloat returns 0 when the key is absent, which makes the clips silent.
		maxVolume = PlayerPrefs.GetFloat ("SettingsSFXSlider");
	}

	void Update()
	{
		if (isLocalPlayer) {
			if (!PlayerStateInfo.isInMenu) {
				for (int i = 0; i < functions.Length; i++) {
					functions [i].Tick (Input.GetButton (functions [i].inputName), maxVolume);
				}
			}
		}
		else {
			for (int i = 0; i < functions.Length; i++) {
				functions [i].TickNetworked ();
			}
		}
	}
}
}
