/*
 * At start, collects the serialized thumbnails plus every object tagged StreamVideoTarget as
 * rendering objects for the UniversalMediaPlayer on this object. It then gives objects tagged
 * StreamAudioTarget to its Fake3dMediaPlayer. Nothing happens when assignAllVideoScreens is off.
 */
using UnityEngine;
using UMP;

namespace Second.Poo
{

    public class VideoScreenAssigner : MonoBehaviour
    {
        [SerializeField] bool assignAllVideoScreens = true;
        [SerializeField] GameObject[] thumbnails;

        void Start()
        {

            if (assignAllVideoScreens)
            {
                var renderingObjects = new System.Collections.Generic.List<GameObject>();

                // A null thumbnail array is skipped, leaving only the tagged targets.
                if (thumbnails != null)
                {
                    // If we have manually assigned thumbnails, add them to the list
                    foreach (GameObject thumb in thumbnails)
                    {
                        renderingObjects.Add(thumb);
                    }
                }

                // Tagged objects follow the manual ones, so an object that is both listed and
                // tagged appears twice.
                renderingObjects.AddRange(GameObject.FindGameObjectsWithTag("StreamVideoTarget"));

                if (renderingObjects == null)
                {
                    Debug.LogWarning("No VideoTargets found");
                    return;
                }
                // With no targets the method returns before the audio step, so neither player is
                // configured.
                if (renderingObjects.Count < 1)
                {
                    Debug.LogWarning("No VideoTargets found");
                    return;
                }
                Debug.Log("Found " + renderingObjects.Count + " VideoTargets");
                GetComponent<UMP.UniversalMediaPlayer>().RenderingObjects = renderingObjects.ToArray();


                var streamAudioSources = GameObject.FindGameObjectsWithTag("StreamAudioTarget");


                if (streamAudioSources == null)
                {
                    Debug.LogWarning("No AudioTargets found");
                }
                // An empty audio array only logs a warning and is still assigned.
                if (streamAudioSources.Length < 1)
                {
                    Debug.LogWarning("No AudioTargets  found");
                }
                Debug.Log("Found " + streamAudioSources.Length + " AudioTargets");
                GetComponent<Fake3dMediaPlayer>().streamAudioSources = streamAudioSources;
            }
        }
    }
}
