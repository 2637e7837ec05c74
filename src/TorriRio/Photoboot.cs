/*
 * Takes a photo when the local player stands in this trigger and presses E while chat is closed.
 * It plays a sound, pulses a light, renders photobootCamera into its target texture, copies the
 * pixels and writes them as a PNG under Application.dataPath. The saved path is then posted
 * through Announcement's static field so it appears on screen.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

namespace TorriRio {
    public class Photoboot : MonoBehaviour
    {
        public Camera photobootCamera;

        public float flashIntensity = 3;
        public float flashLength = 0.1f;
        public Light flash;

        public AudioSource sfx;

        public GameObject[] showForPhoto;

        private string filepath;

        /// <summary>
        /// Set only while the local player's own object is inside the trigger; every other collider
        /// is ignored.
        /// </summary>
        protected bool active = false;

        void OnTriggerEnter(Collider obj)
        {
            if (obj.gameObject == PlayerRemoteSetup.localPlayerInstance)
            {
                active = true;
            }
        }
        void OnTriggerExit(Collider obj)
        {
            if (obj.gameObject == PlayerRemoteSetup.localPlayerInstance)
            {
                active = false;
            }
        }
        void LateUpdate()
        {
            if (!TTCameraLogic.IsChatPanelActive() && active)
            {
                if (Input.GetKeyDown(KeyCode.E))
                {
                    // PlayerPrefs.GetFloat gives 0 for a key that was never saved, which leaves
                    // the shutter sound silent.
                    sfx.volume = PlayerPrefs.GetFloat("SettingsSFXSlider");
                    sfx.Play();

                    StartCoroutine(Flash());

                    // The timestamp has one-second resolution. Two presses within the same second
                    // give the same name, and the second write replaces the first file.
                    filepath = string.Format("{0}/melsavo_{1}.png", Application.dataPath, System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));

                    // ReadPixels copies from whichever render texture is active. The camera's
                    // target is made active for the read, and the previous one is put back
                    // afterwards so other rendering is unaffected.
                    RenderTexture rt = RenderTexture.active;
                    RenderTexture.active = photobootCamera.targetTexture;

                    photobootCamera.Render();
		            Texture2D Image = new Texture2D(photobootCamera.targetTexture.width, photobootCamera.targetTexture.height);
		            Image.ReadPixels(new Rect(0, 0, photobootCamera.targetTexture.width, photobootCamera.targetTexture.height), 0, 0);
		            Image.Apply();

                    RenderTexture.active = rt;
                    var Bytes = Image.EncodeToPNG();
                    // Texture memory is not reclaimed by the garbage collector, so the temporary
                    // copy is destroyed as soon as it is encoded.
                    Destroy(Image);

                    File.WriteAllBytes(filepath, Bytes);

                    Announcement.announcement = string.Format("Picture: {0}", filepath);
                }
            }
        }
        /// <summary>
        /// Runs alongside the capture, and the intensity drops back to zero after flashLength
        /// seconds of scaled time.
        /// </summary>
        private IEnumerator Flash()
        {
            flash.intensity = flashIntensity;

            yield return new WaitForSeconds(flashLength);

            flash.intensity = 0;
        }
        private IEnumerator Picture()
        {
            yield break;
        }
    }

}
