/*
 * Switches the player between walking and driving. For the local player, Update reads input,
 * toggles PlayerMode and spawns a vehicle from golfCartPrefab that is wired to the chosen car
 * model's meshes, wheels and lights. For remote players, UpdateNetworked copies car state from the
 * KutPhoton component. Entering car mode disables the walking controllers and pins the player to
 * the vehicle through the parent constraint; leaving destroys the vehicle and restores them.
 * NoDriving volumes block or cancel driving, and standing close to the UFO warps the local player.
 */
using System;
using System.Collections.Generic;
using EVP;
using Photon.Pun;
using SimpleJSON;
using TorriRio;
using TMPro;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class PlayerGTA : TorriRio.Player_MonoBehaviour
{
	[SerializeField]
	private ParentConstraint parentConstraint;

	[SerializeField]
	private Transform cameraYaw;

	[SerializeField]
	private Animator animator;

	[SerializeField]
	private KutPhoton kutPhoton;

	[SerializeField]
	private GameObject characters;

	[NonSerialized]
	public GameObject carModel;

	[SerializeField]
	public List<GameObject> carModels;

	[SerializeField]
	private GameObject golfCartPrefab;

	[SerializeField]
	public GameObject humanModel;

	private Vector3 noDrivingBoxStart = new Vector3(0f, -100f, 0f);

	private Vector3 noDrivingBoxEnd = new Vector3(50f, 100f, 30f);

	private GameObject carInstance;

	/// <summary>
	/// Set when a vehicle instance is spawned and cleared when it is destroyed;
	/// LocalPlayerCarCollider returns it, or null while on foot.
	/// </summary>
	private static Collider _localPlayerCarColliderCache;

	/// <summary>
	/// Counts down every frame; a toggle is accepted only once it is below zero and resets it to 1,
	/// so toggles are at least one second apart.
	/// </summary>
	private float altTimeout;

	public static PlayerGTA LocalInstance;

	private PlayerMode playerMode;

	[SerializeField]
	private PlayerCustomization pc;

	/// <summary>
	/// Filled once in Start from objects tagged NoDriving; each one needs a BoxCollider, whose
	/// world bounds InNoDriveVolume tests.
	/// </summary>
	private List<GameObject> noDriveVolumes;

	private GameObject UFO;

	private float ufoWarpDistance = 8f;

	/// <summary>
	/// Index into carModels; the local player changes it with the PgDown cycle, and for remote
	/// players it is copied from kutPhoton.
	/// </summary>
	private int carIndex;

	/// <summary>
	/// These four transforms go to the spawned VehicleController's wheel slots 0 to 3: front left,
	/// front right, back left, back right.
	/// </summary>
	[SerializeField]
	private Transform wheel_f_l;

	[SerializeField]
	private Transform wheel_f_r;

	[SerializeField]
	private Transform wheel_b_l;

	[SerializeField]
	private Transform wheel_b_r;

	private Transform wheelRotation;

	private MeshFilter body;

	private MeshFilter seat;

	private MeshFilter logo;

	private MeshFilter windshield;

	private MeshRenderer frontRenderer;

	private MeshRenderer brakeRenderer;

	public enum PlayerMode
	{
		Human,
		Car
	}

	public static Collider LocalPlayerCarCollider()
	{
		return _localPlayerCarColliderCache;
	}

	public PlayerMode GetPlayerMode()
	{
		return playerMode;
	}

	/// <summary>
	/// Mirrors a remote player each frame. The object is hidden when its KutPhoton scene is set and
	/// differs from the active scene. Otherwise the seated or standing pose is applied, and only
	/// the selected car model is shown, unless the human model is inside a no-drive volume. An
	/// out-of-range carIndex keeps the previous carModel.
	/// </summary>
	private void UpdateNetworked()
	{
		string name = SceneManager.GetActiveScene().name;
		if (characters == null)
		{
			return;
		}
		if (characters.GetComponent<KutPhoton>() == null)
		{
			return;
		}
		string scene = characters.GetComponent<KutPhoton>().scene;
		// An empty scene string means the player is shown in any scene.
		if (name != scene && scene != string.Empty)
		{
			base.gameObject.SetActive(value: false);
		}
		else
		{
			bool isCar = kutPhoton.isCar;
			carIndex = kutPhoton.carIndex;
			if (carIndex < carModels.Count && carIndex >= 0)
			{
				carModel = carModels[carIndex];
			}
			if (isCar)
			{
				humanModel.transform.localPosition = new Vector3(-0.26f, 0.26f, -0.11f);
				humanModel.transform.localScale = Vector3.one * 0.85f;
				animator.SetFloat("EnterCar", 1f);
				animator.SetFloat("ExitCar", 0f);
			}
			else
			{
				// Standing scale follows pc.scenePoints, clamped to 0 to 1: 0 gives 0.85, 0.5
				// gives 0.95 and 1 gives 1.05.
				humanModel.transform.localScale = Mathf.Lerp(0.85f, 1.05f, pc.scenePoints) * Vector3.one;
				humanModel.transform.localPosition = Vector3.zero;
				animator.SetFloat("EnterCar", 0f);
				animator.SetFloat("ExitCar", 1f);
			}
			if (!InNoDriveVolume(humanModel.transform))
			{
				foreach (GameObject carModel in carModels)
				{
					if (carModel != this.carModel)
					{
						carModel.SetActive(value: false);
					}
				}
				this.carModel.SetActive(isCar);
			}
			else
			{
				this.carModel.SetActive(value: false);
			}
		}
	}

	private void Start()
	{
		// The modulo keeps the index inside the list; an empty carModels list makes it throw a
		// DivideByZeroException.
		carModel = carModels[carIndex % carModels.Count];
		if (isLocalPlayer)
		{
			LocalInstance = this;
		}
		noDriveVolumes = new List<GameObject>();
		noDriveVolumes.AddRange(GameObject.FindGameObjectsWithTag("NoDriving"));
		ShowMouse(PlayerStateInfo.isInMenu);
		UFO = GameObject.FindWithTag("UFO");
	}

	private void Update()
	{
		altTimeout -= Time.deltaTime;
		if (!isLocalPlayer)
		{
			UpdateNetworked();
			return;
		}
		if (UFO != null)
		{
			Vector3 position = UFO.transform.position;
			// Copying the player's height onto the UFO point makes the distance check below
			// horizontal only.
			position.y = base.transform.position.y;
			if (Vector3.Distance(base.transform.position, position) < ufoWarpDistance)
			{
				// Warp target is random within ±200 on x and z and 10 to 200 on y.
				Vector3 warpPosition = new Vector3(Random.Range(-200f, 200f), Random.Range(10f, 200f), Random.Range(-200f, 200f));
				base.transform.position = warpPosition;
			}
		}
		PlayerAnimator.UpdateTrigges(animator);
		// A toggle needs the button press, an unlocked vehicle, no open menu and an expired
		// altTimeout.
		if (Input.GetButtonDown("ToggleVehicle") && !VehicleLocked() && !PlayerStateInfo.isInMenu && altTimeout < 0f)
		{
			altTimeout = 1f;
			// The camera's position, not the player's, decides whether the player is in a no-drive
			// zone.
			if (!InNoDriveVolume(Camera.main.transform))
			{
				// Raising the player 2 units first means the vehicle spawns at the raised
				// position, because SetPlayerModeCar uses the current transform position.
				base.transform.Translate(new Vector3(0f, 2f, 0f));
				playerMode = ((playerMode != PlayerMode.Human) ? PlayerMode.Human : PlayerMode.Car);
				SetPlayerMode(playerMode);
			}
			else
			{
				Announcement.announcement = "Alarm!";
			}
		}
		if (playerMode == PlayerMode.Car)
		{
			if (Input.GetButtonDown("VehicleSwitchDown"))
			{
				// Tries each other car in order after the current one, wrapping around, and takes
				// the first whose okkiesNeeded is at most the okkies found. For example, with 4
				// cars and carIndex 3 it checks 0, 1 and 2. If none qualifies, carIndex stays the
				// same and the current car is rebuilt.
				for (int i = 1; i < carModels.Count; i++)
				{
					int nextIndex = (carIndex + i) % carModels.Count;
					if (carModels[nextIndex].GetComponent<VehicleProperties>().okkiesNeeded <= SecretOkkieSniper.OkkiesFound())
					{
						carIndex = nextIndex;
						break;
					}
				}
				setPlayerVehicle(carIndex);
			}
			// Entering a no-drive volume while driving forces the player back on foot.
			if (InNoDriveVolume(Camera.main.transform))
			{
				Announcement.announcement = "Mittwoch!";
				SetPlayerMode(PlayerMode.Human);
			}
		}
		if (Cursor.visible != PlayerStateInfo.isInMenu)
		{
			ShowMouse(PlayerStateInfo.isInMenu);
		}
	}

	private void ShowMouse(bool show)
	{
		if (show)
		{
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
		}
		else
		{
			Cursor.visible = false;
			Cursor.lockState = CursorLockMode.Locked;
		}
	}

	/// <summary>
	/// Moderators are never locked; other users are unlocked when OkkiesFound returns zero or more.
	/// </summary>
	private bool VehicleLocked()
	{
		if (PlayerData.currentUser.accountData.role == AccountData.Role.Mod)
		{
			return false;
		}
		if (SecretOkkieSniper.OkkiesFound() >= 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// True if t lies within the world bounds of any NoDriving BoxCollider; these bounds are
	/// axis-aligned, so a rotated box is tested by its enclosing box.
	/// </summary>
	private bool InNoDriveVolume(Transform t)
	{
		foreach (GameObject noDriveVolume in noDriveVolumes)
		{
			if (noDriveVolume.GetComponent<BoxCollider>().bounds.Contains(t.position))
			{
				return true;
			}
		}
		return false;
	}

	private void SetPlayerMode(PlayerMode mode)
	{
		playerMode = mode;
		switch (playerMode)
		{
		case PlayerMode.Human:
			SetPlayerModeHuman();
			break;
		case PlayerMode.Car:
			SetPlayerModeCar();
			break;
		default:
			Debug.LogError("Invallid playermode");
			break;
		}
	}

	/// <summary>
	/// Leaves driving mode. It destroys the vehicle instance, clears the collider cache, and turns
	/// the walking components and character collisions back on. It needs carInstance to exist, so
	/// it must follow SetPlayerModeCar.
	/// </summary>
	private void SetPlayerModeHuman()
	{
		Camera.main.GetComponent<VehicleCameraController>().enabled = false;
		humanModel.transform.localScale = Mathf.Lerp(0.85f, 1.05f, pc.scenePoints) * Vector3.one;
		parentConstraint.enabled = false;
		carInstance.GetComponent<VehicleDamage>().enabled = false;
		_localPlayerCarColliderCache = null;
		UnityEngine.Object.Destroy(carInstance);
		humanModel.transform.localPosition = Vector3.zero;
		// The root rotation followed the car through the constraint; moving it onto characters
		// keeps the walker facing the car's last heading.
		Quaternion localRotation = base.transform.localRotation;
		base.transform.localRotation = Quaternion.identity;
		characters.transform.localRotation = localRotation;
		carModel.SetActive(value: false);
		GetComponent<Rigidbody>().detectCollisions = true;
		GetComponent<PlayerMovement>().enabled = true;
		GetComponent<PlayerAnimator>().enabled = true;
		GetComponent<CharacterController>().enabled = true;
		// Aligns the walking camera's yaw with the current camera heading, so control resumes
		// facing the same way.
		cameraYaw.rotation = Quaternion.AngleAxis(Camera.main.transform.eulerAngles.y, Vector3.up);
		GetComponent<CameraInputControl>().enabled = true;
		GetComponent<CameraZoomControl>().enabled = true;
		PlayerAnimator.SetTrigger("ExitCar");
	}

	/// <summary>
	/// Rebuilds the vehicle for the new model by leaving and re-entering car mode; the index is
	/// wrapped by the car count.
	/// </summary>
	private void setPlayerVehicle(int index)
	{
		SetPlayerMode(PlayerMode.Human);
		carModel = carModels[index % carModels.Count];
		SetPlayerMode(PlayerMode.Car);
	}

	public int CarIndex => carIndex;

	public string CarName => carModel.name;

	public GameObject CarObject => carModel;

	/// <summary>
	/// Moves the spawned vehicle to the given pose and resets it; it does nothing while on foot.
	/// </summary>
	public void ResetCar(Vector3 position, Quaternion rotation)
	{
		if (playerMode != PlayerMode.Car)
		{
			return;
		}
		carInstance.transform.position = position;
		carInstance.transform.rotation = rotation;
		carInstance.GetComponent<VehicleController>().ResetVehicle();
	}

	/// <summary>
	/// Turns off walking controllers and character collisions, then spawns the vehicle at the
	/// player's position, facing the way the characters face. The constraint then makes the player
	/// follow the vehicle. The vehicle's controller, damage and effect components get this player's
	/// wheel transforms and the car model's child meshes, lights and steering wheel.
	/// </summary>
	private void SetPlayerModeCar()
	{
		GetComponent<CameraZoomControl>().enabled = false;
		GetComponent<CameraInputControl>().enabled = false;
		GetComponent<CharacterController>().enabled = false;
		GetComponent<PlayerMovement>().enabled = false;
		GetComponent<PlayerAnimator>().enabled = false;
		GetComponent<Rigidbody>().detectCollisions = false;
		carModel.SetActive(value: true);
		carInstance = UnityEngine.Object.Instantiate(golfCartPrefab, base.transform.position, characters.transform.rotation);
		_localPlayerCarColliderCache = carInstance.GetComponent<Collider>();
		// ConstraintSource is a struct, so it is read, changed and written back with SetSource for
		// the new transform to take effect.
		ConstraintSource source = parentConstraint.GetSource(0);
		source.sourceTransform = carInstance.transform;
		parentConstraint.SetSource(0, source);
		parentConstraint.enabled = true;
		VehicleController vehicleController = carInstance.GetComponent<VehicleController>();
		vehicleController.wheels[0].wheelTransform = wheel_f_l;
		vehicleController.wheels[1].wheelTransform = wheel_f_r;
		vehicleController.wheels[2].wheelTransform = wheel_b_l;
		vehicleController.wheels[3].wheelTransform = wheel_b_r;
		VehicleDamage vehicleDamage = carInstance.GetComponent<VehicleDamage>();
		vehicleDamage.meshes[0] = carModel.GetComponent<MeshFilter>();
		vehicleDamage.meshes[1] = GetChildWithName(carModel, "seat_b").GetComponent<MeshFilter>();
		vehicleDamage.meshes[2] = GetChildWithName(carModel, "MelsaVo_Logo").GetComponent<MeshFilter>();
		vehicleDamage.meshes[3] = GetChildWithName(carModel, "windshield").GetComponent<MeshFilter>();
		VehicleVisualEffects visualEffects = carInstance.GetComponent<VehicleVisualEffects>();
		visualEffects.steeringWheel = GetChildWithName(carModel, "Steer").GetComponent<Transform>();
		visualEffects.brakesRenderer = GetChildWithName(carModel, "lights/headLights").GetComponent<Renderer>();
		visualEffects.frontRenderer = GetChildWithName(carModel, "lights/headLights").GetComponent<Renderer>();
		visualEffects.frontLight = GetChildWithName(carModel, "lights/front").GetComponent<Light>();
		visualEffects.brakeLight = GetChildWithName(carModel, "lights/back").GetComponent<Light>();
		// Called after all four damage mesh slots have been filled.
		vehicleDamage.OnMeshesChanged();
		characters.transform.localRotation = Quaternion.identity;
		// Same seated offset and 0.85 scale that UpdateNetworked applies to remote drivers.
		humanModel.transform.localPosition = new Vector3(-0.26f, 0.26f, -0.11f);
		humanModel.transform.localScale = Vector3.one * 0.85f;
		VehicleCameraController cameraController = Camera.main.GetComponent<VehicleCameraController>();
		cameraController.target = carInstance.transform;
		cameraController.enabled = true;
		PlayerAnimator.SetTrigger("EnterCar");
		Announcement.announcement = "You can switch your vehicle by pressing PgDown - Collect Okkies to unlock more!";
	}

	/// <summary>
	/// transform.Find accepts slash paths such as lights/front; a missing child returns null, and
	/// reading .gameObject then throws.
	/// </summary>
	private static GameObject GetChildWithName(GameObject obj, string name)
	{
		return obj.transform.Find(name).gameObject;
	}
}
