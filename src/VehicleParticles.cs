/*
 * Drives the handbrake particles from the skid audio's pitch and the nitro particles from the
 * nitro component's boosting flag, starting or stopping each only when its state changes. Start
 * stops both, matching the false initial flags.
 */
using UnityEngine;
using EVP;
public class VehicleParticles : MonoBehaviour
{
    private VehicleController vehicleController;
    private VehicleNitro vehicleNitro;


    public AudioSource skid;

    public ParticleSystem handbrake;
    public ParticleSystem nitro;

    private bool previousBoost;
    private bool isBraking;

    // Start is called before the first frame update
    void Start()
    {
        vehicleController = GetComponent<VehicleController>();
        vehicleNitro = GetComponent<VehicleNitro>();

        handbrake.Stop();
        nitro.Stop();
    }

    // Update is called once per frame
    void Update()
    {

        // Pitch below 0.81 counts as braking: 0.8 starts the handbrake effect once, and 0.81 or
        // more stops it.
        if (skid.pitch < 0.81f){
            if (!isBraking){
                handbrake.Play();
                isBraking = true;
            }
        } else {
            if (isBraking){
                handbrake.Stop();
                isBraking = false;
            }
        }

        if (previousBoost != vehicleNitro.isBoosting){
            if (vehicleNitro.isBoosting) {
                nitro.Play();
            } else {
                nitro.Stop();
            }
            previousBoost = vehicleNitro.isBoosting;
        }
    }
}
