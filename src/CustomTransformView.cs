/*
 * Syncs position and rotation over Photon. The owner sends both each serialization; other clients
 * store their current pose and the received one. Update then interpolates between them over one
 * send interval. The first packet after enabling snaps straight to the received pose.
 */
using Photon.Pun;
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class CustomTransformView : MonoBehaviour, IPunObservable
{
    private PhotonView m_PhotonView;

    private Vector3 m_NetworkPosition;
    private Vector3 m_StoredPosition;
    public bool m_SynchronizePosition = true;
    private Vector3 m_MyStoredPosition;
    public float m_PositionDeadzone = 0.1f;

    private Quaternion m_NetworkRotation;
    private Quaternion m_StoredRotation;
    public float m_RotationDeadzone = 0.1f;
    public bool m_SynchronizeRotation = true;
    private Quaternion m_MyStoredRotation;

    private float syncTime;
    
    /// <summary>
    /// Do you want to delete parent with this object?
    /// </summary>
    [SerializeField]
    private bool photonHack_deleteParentOnDestroy = false;
    /// <summary>
    /// Set again by OnEnable so the next received packet snaps instead of interpolating.
    /// </summary>
    private bool m_firstTake;


    public void Awake()
    {
        m_PhotonView = GetComponent<PhotonView>();

        m_StoredPosition = transform.position;
        m_NetworkPosition = Vector3.zero;

        m_NetworkRotation = Quaternion.identity;
    }

    private void OnEnable()
    {
        m_firstTake = true;
    }

    public void Update()
    {
        if (m_PhotonView.IsMine == false)
        {
            // Grows by 1 per send interval, e.g. 0.1 s at a rate of 10. Lerp clamps t to 1, so
            // values up to 2 hold the target.
            syncTime += Time.deltaTime * PhotonNetwork.SerializationRate;
            syncTime = Mathf.Clamp(syncTime, 0, 2);

            transform.position = Vector3.Lerp(m_StoredPosition, m_NetworkPosition, syncTime);
            transform.rotation = Quaternion.Lerp(m_StoredRotation, m_NetworkRotation, syncTime);
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            // The receiving branch reads in this same order, position then rotation.
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);


            m_MyStoredPosition = transform.position; 
            m_MyStoredRotation = transform.rotation;
        }
        else
        {
            // Resets interpolation so it starts from wherever the object is drawn right now.
            syncTime = 0;

            m_StoredPosition = transform.position;
            m_StoredRotation = transform.rotation;

            var networkPosition = stream.ReceiveNext();

            if (networkPosition == null)
            {
                // A null position leaves m_firstTake set, so the next valid packet still snaps.
                return;
            }

            m_NetworkPosition = (Vector3)networkPosition;

            if (m_firstTake)
            {
                transform.position = m_NetworkPosition;
                m_StoredPosition = m_NetworkPosition;
            }

            var networkRotation = stream.ReceiveNext();

            if (networkRotation == null)
            {
                return;
            }


            m_NetworkRotation = (Quaternion)networkRotation;

            if (m_firstTake)
            {
                transform.rotation = m_NetworkRotation;
                m_StoredRotation = m_NetworkRotation;
            }

            m_firstTake = false;
        }
    }

    private void OnDestroy()
    {
        // delete parent hack
        if (photonHack_deleteParentOnDestroy)
        {
            // Requires the object to have a parent whenever this flag is on.
            Destroy(transform.parent.gameObject);
        }
    }
}
