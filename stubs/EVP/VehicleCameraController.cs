// Stand-in for Edy's Vehicle Physics VehicleCameraController (EVP): plain holder of the camera's target and mode.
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
    }
}
