/*
 * Each physics step, runs the local player's vehicle boost. It reads the VehicleProperties on
 * PlayerGTA.LocalInstance.carModel, applies thrust, braking and turning from keys, and tracks a
 * fuel pool that drains while the run key is held and refills otherwise. The same step fades or
 * plays the afterburner sound, posts a random pun when recharging begins, and updates a fuel gauge
 * whose overlay fades after use. Vehicle settings overwrite the public fields on every step, so
 * values set in the Inspector only last until a vehicle with properties is found.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TorriRio;
using Random = UnityEngine.Random;

public class VehicleNitro : MonoBehaviour
{
    /// <summary>
    /// Multiplier applied to every thrust and torque below.
    /// </summary>
    public float value = 10f;

    public float maxVelocity = 50000;
    public float maxVolume = 1f;
    public float secondsOfFuel = 300000;
    public float secondsTillFullCharge = 0.01f;

    /// <summary>
    /// Starts at 0, so no boost is possible until fuel has been recharged with the run key
    /// released, unless the vehicle has infinite fuel.
    /// </summary>
    private float _secondsOfFuelLeft;

    private Rigidbody m_rigidbody;

    // AwJEEZ NITRO
    public AudioSource afterBurnerAudioSource;
    [SerializeField] private Slider gaugeSlider;
    [SerializeField] private Image gaugeImageFade0;
    [SerializeField] private Image gaugeImageFade1;
    /// <summary>
    /// Set to 2 whenever fuel changes and lowered by deltaTime each step; once clamped to 0–1, the
    /// overlay stays fully visible for about a second, then fades over the next second.
    /// </summary>
    private float gaugeFade;
    /// <summary>
    /// Holds whether the previous step was recharging, so the pun is only posted on the first
    /// recharging step.
    /// </summary>
    private bool recharging;

    // Telemetry
    public bool isBoosting;

    private string[] nitropuns = new string[]
    {
        "Elon Musk approves", "Jeff Bezos would be jealous", "Don't crash like China",
        "NASA never did this bitch", "I got a rocket in my pocket", "star wars > star trek",
        "DOGECOIN TO THE MOON!!!", "Ziggy Stardust",
        "A small step for man, even smaller for a midget", "Starhopper42 - Lightyears ahead"
    };
    
    /// <summary>
    /// Returns false in every case, so hasNitro alone decides whether boosting is locked.
    /// </summary>
    bool NitroLocked()
    {
        return false;
    }

    private void OnEnable()
    {
        m_rigidbody = GetComponent<Rigidbody>();
    }

    void UpdateGauge()
    {
        gaugeSlider.value = Mathf.Clamp01(_secondsOfFuelLeft / secondsOfFuel);
        // With gaugeFade 0.5, the light overlay gets alpha 0.3 and the dark overlay gets alpha
        // 0.15.
        gaugeImageFade0.color = new Color(1, 1, 1, Mathf.Clamp01(gaugeFade)*0.6f);
        gaugeImageFade1.color = new Color(0, 0, 0, Mathf.Clamp01(gaugeFade)*0.3f);
    }

    private void FixedUpdate()
    {
        //get vehicle properties
        VehicleProperties vehicleProperties = PlayerGTA.LocalInstance.carModel.GetComponent<VehicleProperties>();
        
        //Get audio value
        maxVolume = PlayerPrefs.GetFloat("SettingsSFXSlider");
        
        //Calc nitro
        isBoosting = false;

        // True while the run key is held; decides between draining and recharging below, and is
        // forced to true for vehicles with infinite fuel.
        bool infiniteFuel_IF_statement = PlayerMovement.IsRunKeyDown();
        PlayerMovement.CapsLockSupport();

        if (vehicleProperties != null)
        {
            // A vehicle without nitro hides the gauge overlay and skips all boosting, sound and
            // fuel logic for this step.
            if (NitroLocked() || !vehicleProperties.hasNitro)
            {
                gaugeFade = 0;
                UpdateGauge();
                return;
            }

            secondsOfFuel = vehicleProperties.secondsOfNitro;
            secondsTillFullCharge = vehicleProperties.chargingTime;
            maxVelocity = vehicleProperties.maxVelocity;
            // Continuous-boosting vehicles count as boosting without any key input, which keeps
            // the afterburner from fading.
            if (vehicleProperties.isContinuousBoosting)
                isBoosting = true;
            if (vehicleProperties.hasInfiniteFuel)
                infiniteFuel_IF_statement = true;

            // An empty pun list on the vehicle keeps whatever list is current.
            if (vehicleProperties.nitropuns.Length > 0)
                nitropuns = vehicleProperties.nitropuns;

            // Forces apply only below maxVelocity (or with no speed cap), with fuel left, and
            // while the run key is held or fuel is infinite.
            if (((m_rigidbody.velocity.magnitude < maxVelocity || vehicleProperties.hasInfiniteMaxVelocity)) &&
                _secondsOfFuelLeft > 0 && infiniteFuel_IF_statement)
            {
                //up
                if (Input.GetKey(KeyCode.Space) || vehicleProperties.autoUpwards)
                {
                    // Height assistance makes vertical thrust 16 times stronger;
                    // ForceMode.Acceleration ignores the vehicle's mass.
                    m_rigidbody.AddRelativeForce(Vector3.up * value * vehicleProperties.upAccelleration *
                                                 (vehicleProperties.StabilityAssistanceHeight ? 16f : 1f),
                        ForceMode.Acceleration);
                    isBoosting = true;
                }

                else if (vehicleProperties.StabilityAssistanceHeight)
                {
                    // With height assistance and no up key, vertical velocity is zeroed so the
                    // vehicle holds its height.
                    m_rigidbody.velocity =
                        new Vector3(m_rigidbody.velocity.x, 0f, m_rigidbody.velocity.z);
                    isBoosting = true;
                }

                //down
                if (Input.GetKey(KeyCode.LeftControl))
                {
                    m_rigidbody.AddRelativeForce(Vector3.down * value * vehicleProperties.upAccelleration *
                                                 (vehicleProperties.StabilityAssistanceHeight ? 16f : 1f),
                        ForceMode.Acceleration);
                    isBoosting = true;
                }

                else if (vehicleProperties.StabilityAssistanceHeight)
                {
                    m_rigidbody.velocity =
                        new Vector3(m_rigidbody.velocity.x, 0f, m_rigidbody.velocity.z);
                    isBoosting = true;
                }

                if (vehicleProperties.StabilityAssistanceKeepUpright)
                {
                    // Freezing x and z rotation keeps the vehicle level; this class never clears
                    // the constraint.
                    m_rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
                }

                // Forward and backward thrust is only available on vehicles that have an upward
                // acceleration set.
                if (vehicleProperties.upAccelleration > 0f)
                {
                    //forward
                    if (Input.GetKey(KeyCode.W) || vehicleProperties.autoForward)
                    {
                        m_rigidbody.AddRelativeForce(Vector3.forward * value * vehicleProperties.forwardAcceleration,
                            ForceMode.Acceleration);
                        isBoosting = true;
                    }

                    //backward
                    if (Input.GetKey(KeyCode.S))
                    {
                        m_rigidbody.AddRelativeForce(Vector3.back * value * vehicleProperties.forwardAcceleration,
                            ForceMode.Acceleration);
                        isBoosting = true;
                    }
                }

                if (vehicleProperties.hasBrakes)
                {
                    //Brakes
                    if (Input.GetKey(KeyCode.R))
                    {
                        // Each step with R held divides the whole velocity by 1.1, about a 9% cut;
                        // at 50 steps per second, speed falls below 1% within a second. Braking
                        // does not set isBoosting.
                        m_rigidbody.velocity = new Vector3(m_rigidbody.velocity.x / 1.1f,
                            m_rigidbody.velocity.y / 1.1f, m_rigidbody.velocity.z / 1.1f);
                    }
                }

                if (vehicleProperties.canRotateSideways)
                {
                    //turn left
                    if (Input.GetKey(KeyCode.A))
                    {
                        // Rotation assistance makes turning torque 4 times stronger.
                        m_rigidbody.AddRelativeTorque(Vector3.down * value * vehicleProperties.rotateAccelleration *
                                                      (vehicleProperties.StabilityAssistanceRotation ? 4f : 1f),
                            ForceMode.Acceleration);
                        isBoosting = true;
                    }
                    else if (vehicleProperties.StabilityAssistanceRotation)
                    {
                        // With rotation assistance, a released turn key zeroes all angular
                        // velocity, not just the yaw.
                        m_rigidbody.angularVelocity = Vector3.zero;
                    }

                    //turn right
                    if (Input.GetKey(KeyCode.D))
                    {
                        m_rigidbody.AddRelativeTorque(Vector3.up * value * vehicleProperties.rotateAccelleration *
                                                      (vehicleProperties.StabilityAssistanceRotation ? 4f : 1f),
                            ForceMode.Acceleration);
                        isBoosting = true;
                    }
                    else if (vehicleProperties.StabilityAssistanceRotation)
                    {
                        m_rigidbody.angularVelocity = Vector3.zero;
                    }
                }
            }

            if (vehicleProperties.hasInfiniteFuel)
            {
                // Infinite fuel refills the pool to full on every step.
                _secondsOfFuelLeft = secondsOfFuel;
            }

            // Nitro beeping up cancellation when not boosting
            if (isBoosting == false && afterBurnerAudioSource.volume > 0)
            {
                // When not boosting, the afterburner volume drops by deltaTime each step and is
                // also capped at maxVolume.
                afterBurnerAudioSource.volume = System.Math.Min(maxVolume, afterBurnerAudioSource.volume - Time.deltaTime);
            }
        }

        gaugeFade -= Time.deltaTime;

        // The source is paused every step and only played again by the Play call below while
        // boosting, so the sound lasts only as long as the boost.
        afterBurnerAudioSource.Pause();

        // Run key not held: recharge
        if (infiniteFuel_IF_statement == false)
        {
            // Random message once the recharge starts
            int roll = Random.Range(0, nitropuns.Length);
            if (!recharging)
                Announcement.announcement = nitropuns[roll];
            
            // Beeping downs after boosting
            if (afterBurnerAudioSource.volume > 0)
            {
                afterBurnerAudioSource.volume -= Time.deltaTime;
            }
            
            if(_secondsOfFuelLeft < secondsOfFuel)
            {
                // Refill speed is secondsOfFuel / secondsTillFullCharge per second, so an empty
                // pool fills in secondsTillFullCharge seconds: 10 fuel with a 4-second charge
                // refills 2.5 per second.
                _secondsOfFuelLeft += Time.deltaTime * secondsOfFuel / secondsTillFullCharge;
                _secondsOfFuelLeft = Mathf.Clamp(_secondsOfFuelLeft, 0, secondsOfFuel);
                gaugeFade = 2f;
            }
        }
        // Run key held: Nitro to drain
        else
        {
            if (_secondsOfFuelLeft > 0)
            {
                if ((m_rigidbody.velocity.magnitude < maxVelocity || vehicleProperties.hasInfiniteMaxVelocity))
                {
                    // Drain is one unit per second, so secondsOfFuel is the boost time in seconds;
                    // no fuel is spent while at or above maxVelocity.
                    _secondsOfFuelLeft = Mathf.Clamp(_secondsOfFuelLeft - Time.deltaTime, 0, secondsOfFuel);
                    gaugeFade = 2f;
                }

                if (isBoosting)
                {
                    if (afterBurnerAudioSource.volume < 1)
                    {
                        // Volume rises by 2 per second, capped at maxVolume.
                        afterBurnerAudioSource.volume = System.Math.Min(maxVolume,
                            afterBurnerAudioSource.volume + Time.deltaTime * 2);
                    }

                    // Pitch rises with speed: 0.8 at rest and 1.8 at 50 units per second.
                    afterBurnerAudioSource.pitch = 0.8f + m_rigidbody.velocity.magnitude * 0.02f;
                    afterBurnerAudioSource.Play();
                }
            }

            else
            {
                // An empty pool clears isBoosting, including the flag set for continuous-boosting
                // vehicles.
                isBoosting = false;
            }
        }

        // Kept for the next step so the pun only appears when recharging starts.
        recharging = !infiniteFuel_IF_statement;
        UpdateGauge();
    }
}
