/*
 * Dims ambient light as the main camera enters tagged box volumes. Update turns the camera's
 * distance outside the nearest volume into a 0–1 isOutside factor, and AmbientIntensity blends
 * from ambientIntensity indoors to 1 outdoors. The reported fog is fixed.
 */
using UnityEngine;

namespace TorriRio
{
    public class IndoorAmbientControl : IAmbientModifier
    {
        [SerializeField] private bool searchVolumesInScene = true;
        [SerializeField] private GameObject[] volumes;
        [SerializeField] private float fadeRange = 10.0f;
        [SerializeField] private float fadeBias = 0.0f;
        [SerializeField] private Color fogColor = Color.clear;
        [SerializeField] private float fogDensity = 0.0f;
        [SerializeField] private float ambientIntensity = 0.0f;
        float isOutside = 1;

        void Start()
        {
            if (searchVolumesInScene)
                volumes = GameObject.FindGameObjectsWithTag("AmbientModifier");
        }

        void Update()
        {
            isOutside = 1;

            foreach (GameObject volume in volumes)
            {
                Vector3 dist = volume.transform.InverseTransformPoint(Camera.main.transform.position) - volume.GetComponent<BoxCollider>().center;

                dist.x = Mathf.Abs(dist.x);
                dist.y = Mathf.Abs(dist.y);
                dist.z = Mathf.Abs(dist.z);

                // After taking absolute values and subtracting half the box size, each axis holds
                // the gap past that face, which is negative inside. Scaling by lossyScale converts
                // local units to world units, and each volume needs a BoxCollider.
                dist = Vector3.Scale(dist - volume.GetComponent<BoxCollider>().size * 0.5f, volume.transform.lossyScale);

                float plotted = Mathf.Max(Mathf.Max(dist.x, dist.y), dist.z);

                // With fadeRange 10 and bias 0, a camera 5 units outside gives 0.5 and a camera
                // inside gives 0. Taking the minimum lets the nearest volume win, and with no
                // volumes the value stays 1.
                isOutside = Mathf.Min(isOutside, Mathf.Clamp01(plotted / fadeRange + fadeBias));
            }
        }

        public override float AmbientIntensity() { return Mathf.Lerp(ambientIntensity, 1, isOutside); }
        public override void FogOverride(out Color alphaBlendedColor, out float density)
        {
            alphaBlendedColor = fogColor;
            density = fogDensity;
        }
    }
}
