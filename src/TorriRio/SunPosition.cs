/*
 * Holds a sun direction as altitude and azimuth, with a derived rotation that uses altitude as the
 * X angle and azimuth as the Y angle. rotation goes stale after field edits until Cook recomputes
 * it.
 */
using UnityEngine;

namespace TorriRio
{
    [System.Serializable]
    public class SunPosition
    {
        public float fractionalHours;
        public float altitude;
        public float azimuth;
        [HideInInspector]
        public Quaternion rotation;

        public SunPosition(float fractionalHours, float altitude, float azimuth)
        {
            this.altitude = altitude;
            this.azimuth = azimuth;
            this.fractionalHours = fractionalHours;
            this.rotation = Quaternion.Euler(altitude, azimuth, 0);
        }

        public void Cook()
        {
            this.rotation = Quaternion.Euler(altitude, azimuth, 0);
        }
    }
}
