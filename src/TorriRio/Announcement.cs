/*
 * Shows one on-screen message at a time through the attached TextMeshProUGUI. Other code posts
 * text by writing the static announcement field, Update picks it up, and a countdown hides the
 * text again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace TorriRio {
    public class Announcement : MonoBehaviour
    {
        /// <summary>
        /// Any non-empty value is shown on the next Update and then reset to empty, so each posting
        /// appears once.
        /// </summary>
        public static string announcement;

        public float duration = 7.5f;

        float timeLeft;
        bool showing;
        bool done;

        private void Start() {
            // Besides showing the welcome text for 30 seconds, this turns the field's initial null
            // into an empty string. Otherwise Update would treat that null as a message.
            ShowAnnouncement(string.Format("Don't tell satellite jokes, they never land! \n Press <b>TAB</b> to talk to your friends", duration), 30f);
        }

        private void Update()
        {
            if (announcement != "") {
                ShowAnnouncement(announcement, duration);
            }

            if (showing) {
                timeLeft -= Time.deltaTime;
                if (timeLeft < 0f) {
                    done = true;
                }
            }

            if (done) {
                GetComponent<TextMeshProUGUI>().enabled = false;
                showing = false;
                done = false;
            }
        }

        /// <summary>
        /// A message that arrives while another is showing replaces its text and restarts the
        /// countdown.
        /// </summary>
        void ShowAnnouncement(string message, float time) {
            GetComponent<TextMeshProUGUI>().text = message;
            announcement = "";
            timeLeft = time;
            GetComponent<TextMeshProUGUI>().enabled = true;
            showing = true;
        }
    }
}
