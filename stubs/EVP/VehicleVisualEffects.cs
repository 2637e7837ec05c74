// Stand-in for Edy's Vehicle Physics VehicleVisualEffects (EVP): plain holder of the steering wheel, lights and their renderers.
using UnityEngine;

namespace EVP
{
    public class VehicleVisualEffects : MonoBehaviour
    {
        public Transform steeringWheel;
        public Renderer brakesRenderer;
        public Renderer frontRenderer;
        public Light frontLight;
        public Light brakeLight;
    }
}
