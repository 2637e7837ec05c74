// Stand-in for Edy's Vehicle Physics VehicleController (EVP): plain holder of the wheels; reset stops the car.
using System;
using UnityEngine;

namespace EVP
{
    [Serializable]
    public class Wheel
    {
        public Transform wheelTransform;
    }

    public class VehicleController : MonoBehaviour
    {
        public Wheel[] wheels = new Wheel[0];

        /// <summary>
        /// Stops the vehicle where it stands.
        /// </summary>
        public void ResetVehicle()
        {
            Rigidbody body = GetComponent<Rigidbody>();
            if (body != null)
            {
                body.velocity = Vector3.zero;
                body.angularVelocity = Vector3.zero;
            }
        }
    }
}
