// Stand-in for Edy's Vehicle Physics VehicleDamage (EVP): plain holder of the meshes that can be damaged.
using UnityEngine;

namespace EVP
{
    public class VehicleDamage : MonoBehaviour
    {
        public MeshFilter[] meshes = new MeshFilter[0];

        public void OnMeshesChanged()
        {
        }
    }
}
