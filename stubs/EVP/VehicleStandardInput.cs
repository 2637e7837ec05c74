// Stand-in for Edy's Vehicle Physics VehicleStandardInput (EVP): a plain component that is switched on and off.
using UnityEngine;

namespace EVP
{
    public class VehicleStandardInput : MonoBehaviour
    {
    }
}
