// Stand-in for Edy's Vehicle Physics VehicleCameraController (EVP): holder of the camera's target and mode; while enabled the camera follows the target from behind.
using System;
using UnityEngine;

namespace EVP
{
    [Serializable]
    public class CameraAttachTo
    {
        public Transform attachTarget;
    }

    public class VehicleCameraController : MonoBehaviour
    {
        public enum Mode
        {
            SmoothFollow
        }

        public Transform target;
        public Mode mode = Mode.SmoothFollow;
        public CameraAttachTo attachTo = new CameraAttachTo();

        // Behind and above the target, looking the way it faces.
        void LateUpdate()
        {
            if (target != null)
            {
                transform.position = target.position - target.forward * 5f + Vector3.up * 2f;
                transform.rotation = target.rotation;
            }
        }
    }
}
