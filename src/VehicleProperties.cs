/*
 * Tuning values for each vehicle, set in the Inspector; its Start and Update hooks are empty.
 */
using UnityEngine;

public class VehicleProperties : MonoBehaviour
{
	[SerializeField]
	public float secondsOfNitro = 2f;

	[SerializeField]
	public float upAccelleration = 4f;

	[SerializeField]
	public float forwardAcceleration = 4f;

	[SerializeField]
	public float rotateAccelleration = 4f;

	[SerializeField]
	public bool hasNitro;

	[SerializeField]
	public float maxVelocity = 50000f;

	[SerializeField]
	public float chargingTime = 1f;

	[SerializeField]
	public bool StabilityAssistanceRotation;

	[SerializeField]
	public bool StabilityAssistanceHeight;

	[SerializeField]
	public bool StabilityAssistanceKeepUpright;

	[SerializeField]
	public bool hasBrakes;

	[SerializeField]
	public bool canRotateSideways;

	[SerializeField]
	public bool isContinuousBoosting;

	[SerializeField]
	public bool hasInfiniteFuel;

	[SerializeField]
	public bool hasInfiniteMaxVelocity;

	[SerializeField]
	public bool autoForward;

	[SerializeField]
	public bool autoUpwards;

	[SerializeField]
	public float maxSpeedForward = 27.78f;

	[SerializeField]
	public float maxSpeedReverse = 12f;

	[SerializeField]
	public float maxSteerAngle = 35f;

	[SerializeField]
	public float maxDriveForce = 2000f;

	[SerializeField]
	public float maxDriveSlip = 4f;

	[SerializeField]
	public float tireFriction = 1f;

	[SerializeField]
	public float aeroBalance = 0.5f;

	[SerializeField]
	public float handlingBias = 0.5f;

	[SerializeField]
	public string[] nitropuns;

	/// <summary>
	/// PlayerGTA's PgDown cycle offers this car only when the okkie count is at least this value;
	/// for example, a car that needs 3 appears once 3 are found.
	/// </summary>
	[SerializeField]
	public int okkiesNeeded;

	private void Start()
	{
	}

	private void Update()
	{
	}
}
