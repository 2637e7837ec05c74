using UnityEngine;
using EVP;
using TorriRio;


public class VehicleInputDisable : MonoBehaviour
{

    VehicleStandardInput input;
    VehicleNitro nitro;
    // Start is called before the first frame update
    void Start()
    {
        input = GetComponent<VehicleStandardInput>();
        nitro = GetComponent<VehicleNitro>();

    }

    // Update is called once per frame
    void Update()
    {
         // Toggles only on a change of menu state, so the components are not rewritten every
         // frame.
         if ( input.enabled && PlayerStateInfo.isInMenu){
            input.enabled = false;
            // Nitro is switched together with input so boosting cannot continue while a menu is
            // open.
            nitro.enabled = false;
        } else if (!input.enabled && !PlayerStateInfo.isInMenu ){
            input.enabled = true;
            nitro.enabled = true;
        }
    }
}
