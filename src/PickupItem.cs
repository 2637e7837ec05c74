/*
 * Lets the local player carry a networked object by parenting it to the player's transform.
 * Pressing E inside the trigger requests Photon ownership and sets wantedToPickup, and a later
 * frame completes the parenting once this client owns the view. The owner also returns the object
 * to the spawn point when it falls below deathPlane, rises above roof or its respawn timer runs
 * out, and caps its velocity. Leaving the trigger drops it.
 */
using UnityEngine;
using Photon.Pun;

public class PickupItem : MonoBehaviourPunCallbacks, IPunObservable
{
    Rigidbody r;

    private Vector3 latestPos;
    private Quaternion latestRot;
    private Vector3 velocity;
    private Vector3 angularVelocity;

    bool active;
    float deathPlane = -30;
    float roof = 1000;

    public float defaultRespawnTime = 1800;
    float respawnTime;

    bool wantedToPickup;
    bool itsOurs;

    public Transform partySpeakerSpawnPoint;

    public void Awake()
    {
        r = GetComponent<Rigidbody>();
        respawnTime = defaultRespawnTime;

        // Requires a scene object named PartyMachineSpawn.
        partySpeakerSpawnPoint = GameObject.Find("PartyMachineSpawn").transform;
    }

    /// <summary>
    /// Nothing is written or read here, so no state is synced through this stream.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }

    public PlayerTrigger theTrigger;

    private void Update()
    {
        // Leaving the trigger drops the object whether or not this client owns it.
        if (theTrigger.playerInsideTrigger == false)
        {
            itsOurs = false;
            transform.parent = null;
        }

        active = theTrigger.playerInsideTrigger;

        // Counts down on every client; the default 1800 s is 30 minutes.
        respawnTime -= Time.deltaTime;

        if (photonView.IsMine)
        {
            if (transform.position.y < deathPlane || respawnTime < 0 || transform.position.y > roof)
            {
                active = false;
                itsOurs = false;
                r.isKinematic = true;
                transform.parent = null;
                transform.position = partySpeakerSpawnPoint.position;
                r.isKinematic = false;
                respawnTime = defaultRespawnTime;

                return;
            }
        }

        // An owner past zero has already returned above, so only non-owners reach this, and they
        // restart the timer without moving the object.
        if (respawnTime < 0)
            respawnTime = defaultRespawnTime;

        if (photonView.IsMine)
        {
            // Pickup waits here until ownership arrives, so it can finish several frames after the
            // E press.
            if (wantedToPickup)
            {
                if (active)
                {
                    if (transform.parent != TorriRio.PlayerRemoteSetup.localPlayerInstance.transform)
                    {
                        transform.parent = TorriRio.PlayerRemoteSetup.localPlayerInstance.transform;
                    }
                    wantedToPickup = false;
                    itsOurs = true;
                }
            }
        }

        if (active)
        {
            if (Input.GetKeyDown(KeyCode.E))
            {
                if (!itsOurs)
                {
                    if (!photonView.IsMine)
                    {
                        photonView.RequestOwnership();
                    }
                    wantedToPickup = true;
                }
            }
        }

        if (photonView.IsMine)
        {
            // Limits the owner's rigidbody speed to 0.1 units per second every frame.
            r.velocity = Vector3.ClampMagnitude(r.velocity, 0.1f);
        }

        // This drop check comes after the pickup check, and pickup only sets itsOurs on a later
        // frame, so a single press cannot both pick up and drop the object.
        if (active)
        {
            if (itsOurs)
            {
                if (Input.GetKeyDown(KeyCode.E))
                {
                    itsOurs = false;
                    transform.parent = null;
                }
            }
        }
    }
}
