/*
 * On start, aims the main camera's vehicle camera controller at firstPersonPos in smooth-follow
 * mode.
 */
using UnityEngine;


public class VehicleFirstPerson : MonoBehaviour
{
    public Transform firstPersonPos;

    void Start()
    {
        Camera.main.GetComponent<EVP.VehicleCameraController>().attachTo.attachTarget = firstPersonPos;
        Camera.main.GetComponent<EVP.VehicleCameraController>().mode = EVP.VehicleCameraController.Mode.SmoothFollow;
    }


}
