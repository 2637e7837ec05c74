using UnityEngine;

public class VehicleSound : MonoBehaviour
{

    public AudioSource doors;
    public AudioSource engine1;
    public AudioSource brake;
    public AudioSource hit;


    /// <summary>
    /// The door sound plays every time the component is enabled, not only on first spawn.
    /// </summary>
    void OnEnable() {
        doors.Play();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
