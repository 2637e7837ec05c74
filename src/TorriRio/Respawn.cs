/*
 * Returns the local player to a pose: either the start pose saved in Awake or a named or tagged
 * scene object. Update triggers this on the reset button, on falling below deathPlane, or on
 * entering a kill volume, and the last two also post a death announcement. It also handles the
 * CompoTime reset and the session marker set and restore buttons. Kill volumes are box colliders
 * gathered into a static list each time the component is enabled, and IsInKillVolume tests against
 * them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorriRio
{
    public class Respawn : Player_LocalMonoBehaviour
    {
        public float deathPlane = -50;
        public string[] messages;

        private Vector3 startP;
        private Quaternion startR;

        private float sessionMarkerPushTimer = 1;
        private float sessionMarkerTimeout = 0;

        /// <summary>
        /// Static, and filled again from the scene's tagged volumes on every enable.
        /// </summary>
        private static List<BoxCollider> killVolumes = new List<BoxCollider>();

        protected override void Awake()
        {
            base.Awake();
            // The base Awake disables remote avatars, so they never record a start pose.
            if (!enabled)
                return;
            startP = transform.position;
            startR = transform.rotation;
        }
        void OnEnable()
        {
            // The list is cleared first so repeated enables add no duplicates. Objects tagged
            // KillVolume that have no BoxCollider are skipped.
            killVolumes.Clear();
            GameObject[] gos = GameObject.FindGameObjectsWithTag("KillVolume");
            for (int i = 0; i < gos.Length; i++)
            {
                BoxCollider trigger = gos[i].GetComponent<BoxCollider>();
                if (trigger)
                {
                    killVolumes.Add(trigger);
                }
            }
        }

        public void Restore(GameObject dest = null)
        {
            // In car mode the car is reset instead of the character.
            if (GetComponent<PlayerGTA>().GetPlayerMode() == PlayerGTA.PlayerMode.Car)
            {
                // In a car without a destination, the car goes back to the start pose.
                GetComponent<PlayerGTA>().ResetCar(dest != null ? dest.transform.position : startP, dest != null ? dest.transform.rotation : startR);
            }
            else
            {
                CharacterController cc = GetComponent<CharacterController>();
                bool bSavedCC = cc.enabled;
                // The controller is switched off while the transform is set so it cannot override
                // the move, and its earlier enabled state is restored afterwards.
                cc.enabled = false;

                Vector3 P;
                Quaternion R;
                if (dest != null)
                {
                    P = dest.transform.position;
                    R = dest.transform.rotation;
                }
                else
                {
                    P = startP;
                    R = startR;
                }

                transform.position = P;
                // The rotation goes to each direct child, not to the root.
                for (int i = 0; i < transform.childCount; i++)
                {
                    transform.GetChild(i).rotation = R;
                }
                cc.enabled = bSavedCC;

                PlayerMovement pm = GetComponent<PlayerMovement>();
                if (pm != null)
                {
                    // Clears the accumulated fall speed so the player does not keep falling fast
                    // after the teleport.
                    pm.verticalSpeed = Vector3.zero;
                }
            }
        }

        public static bool IsInKillVolume(Vector3 P)
        {
            foreach (BoxCollider trigger in killVolumes)
            {
                // Testing in the collider's local space accounts for its rotation and scale. For
                // example, with size (4,2,4), centre zero and local point (1.5,0.5,-1), every axis
                // is under half the size, so the point is inside. A point exactly on a face counts
                // as outside.
                Vector3 localPos = trigger.transform.InverseTransformPoint(P);
                localPos -= trigger.center;

                if (Mathf.Abs(localPos.x) < trigger.size.x * 0.5f && Mathf.Abs(localPos.y) < trigger.size.y * 0.5f && Mathf.Abs(localPos.z) < trigger.size.z * 0.5f)
                {
                    return true;
                }
            }

            return false;

        }

        void Update()
        {
            if (sessionMarkerTimeout > 0) { sessionMarkerTimeout -= Time.deltaTime; }

            bool bRestore = !(PlayerStateInfo.isInMenu) && Input.GetButtonDown("ResetPosition");
            bool bDeath = false;

            if (transform.position.y < deathPlane)
            {
                bDeath = true;
                bRestore = true;
            }

            // Kill volumes are tested only when nothing else has triggered a restore, so a manual
            // reset is never reported as a death.
            if (!bRestore)
            {
                bRestore = IsInKillVolume(transform.position);
                bDeath = bRestore;
            }

            if (bDeath)
            {
                if (messages.Length == 0)
                {
                    Announcement.announcement = "Oh, you Fussock. Try again...";
                }
                else
                {
                    int msg = Random.Range(0, messages.Length);
                    Announcement.announcement = messages[msg];
                }
            }

            if (bRestore)
            {
                // Every restore from Update goes to the object named PlayerStartPos. If no such
                // object exists, Find returns null and Restore falls back to the start pose.
                Restore(GameObject.Find("PlayerStartPos"));
            }
            else if (!(PlayerStateInfo.isInMenu) && Input.GetButtonDown("CompoTime"))
            {
                Restore(GameObject.Find("CompoResetPos"));
            }
            else if (!(PlayerStateInfo.isInMenu) && Input.GetButtonDown("SetSessionMarker"))
            {
                // The press frame takes this branch, so the hold branch starts counting only on
                // later frames.
                sessionMarkerPushTimer = 0;
            }
            else if (!(PlayerStateInfo.isInMenu) && Input.GetButton("SetSessionMarker"))
            {
                sessionMarkerPushTimer += Time.deltaTime;
                // After 0.8 s of holding, the marker moves to the player, and it moves again on
                // every later frame while the button stays held.
                if (sessionMarkerPushTimer > 0.8f)
                {
                    Announcement.announcement = "Session Marker Set";

                    GameObject.FindGameObjectWithTag("SessionMarker").transform.position = transform.position;
                    // The marker takes the CameraYaw child's rotation, which Restore later applies
                    // to every child.
                    GameObject.FindGameObjectWithTag("SessionMarker").transform.rotation = transform.Find("CameraYaw").transform.rotation;
                }
            }
            else if (!(PlayerStateInfo.isInMenu) && Input.GetButton("RestoreSessionMarker") && sessionMarkerTimeout <= 0)
            {
                // A one-second cooldown, so holding the restore button teleports at most once per
                // second.
                sessionMarkerTimeout = 1.0f;
                Announcement.announcement = "Session Marker Restored";
                Restore(GameObject.FindGameObjectWithTag("SessionMarker"));
            }
        }
    }
}
