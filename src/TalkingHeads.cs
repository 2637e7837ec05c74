/*
 * Animates a head while its public isTalking flag is set: the head squashes and stretches on a
 * sine wave with random jitter, both eyes grow on the wave's peaks, and the label turns opaque
 * with a vertex gradient. When the flag is clear, the head and eyes return to scale 1 and the
 * label dims to alpha 150. timeRemaining only counts down to zero.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TalkingHeads : MonoBehaviour
{
    public bool isTalking;
    public GameObject head;
    public GameObject eyeLeft;
    public GameObject eyeRight;
    public GameObject playerLabel;
    public float timeRemaining;

    private float anusmatie = 1;
    public int anusTempo = 15;
    public int anusRandom = 5;
    public float eyeScale = 1;

    private int previousCenti;
    private System.Random jitter;

    // Start is called before the first frame update
    void Start()
    {
        isTalking = false;
        if (head == null)
        {
            Debug.LogError("head is null");
        }
        if (playerLabel == null)
        {
            Debug.LogError("playerLabel is null");
        }
        // Each head draws its jitter from its own generator, seeded from the shared one, so heads
        // jitter apart and the shared generator is never reseeded.
        jitter = new System.Random(UnityEngine.Random.Range(int.MinValue, int.MaxValue));
    }

    void Update()
    {
        timeRemaining -= Time.deltaTime;
        if (timeRemaining <= 0){
            timeRemaining = 0;
        }

        if (isTalking){
            if (playerLabel == null ){
                return;
            }
            playerLabel.GetComponent<TMP_Text>().color = new Color32(255, 255,255, 255);
            playerLabel.GetComponent<TMP_Text>().enableVertexGradient = true;

                // The wave runs at 10 radians per second of level time, and a fresh jitter of 0 to
                // 0.4 in steps of 0.1 is added each frame, so the value spans about -1 to 1.4.
                float anus = Mathf.Sin(Time.timeSinceLevelLoad * 10f);
                float randowm = jitter.Next(0, 5) * 0.1f;
                anus = anus + randowm;
                // Width and height move opposite ways: at 1.4 the head is 0.58 wide and 1.42 tall,
                // and at -1 it is 1.3 wide and 0.7 tall.
                head.transform.localScale = new Vector3(1 - (anus * 0.3f), 1 + (anus * 0.3f), 1);

                // Eyes only grow on the positive half and never drop below 1; with eyeScale 1 and
                // a value of 1.4 both reach 2.4.
                float eyeSize = 1 + Mathf.Max(0, anus * eyeScale);
                float curiosity = eyeSize;

                eyeLeft.transform.localScale = new Vector3(eyeSize, eyeSize, eyeSize);

                eyeRight.transform.localScale = new Vector3(curiosity, curiosity, curiosity);
        } else {
            // A head without a label is left as it is, talking or not.
            if (playerLabel == null ){
                return;
            }
            playerLabel.GetComponent<TMP_Text>().color = new Color32(255, 255,255, 150);
            playerLabel.GetComponent<TMP_Text>().enableVertexGradient = false;

            anusmatie = 0;

            head.transform.localScale =  new Vector3(1, 1, 1);
            eyeLeft.transform.localScale = new Vector3(1, 1, 1);
            eyeRight.transform.localScale = new Vector3(1, 1, 1);
        }
    }
   
}
