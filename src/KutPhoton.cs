/*
 * On each Photon serialisation tick the owner sends three values: whether it is in car mode, the
 * local player's car index and the active scene name. Receivers store these in isCar, carIndex and
 * scene. Reads must follow the same order as writes.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;

public class KutPhoton : MonoBehaviour, IPunObservable
{

    public PlayerGTA mode;
    public bool isCar;
    public int carIndex;
    public string scene;

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            stream.SendNext(mode.GetPlayerMode() == PlayerGTA.PlayerMode.Car);
            stream.SendNext(PlayerGTA.LocalInstance.CarIndex);
            stream.SendNext(SceneManager.GetActiveScene().name);
        }

        else
        {
            var obj = stream.ReceiveNext();
            // A value of the wrong type leaves its field unchanged, and a null value also stops
            // the remaining values from being read.
            if (obj == null) return;
            if (obj is bool)
                isCar = (bool) obj;

            obj = stream.ReceiveNext();
            if (obj == null) return;
            if (obj is int)
                carIndex = (int) obj;
            
            obj = stream.ReceiveNext();
            if (obj == null) return;
            if (obj is string)
                scene = (string) obj;
        }
    }
}
