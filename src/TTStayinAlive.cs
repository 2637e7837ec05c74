/*
 * Handles each player's networked look: the male or female model set, mustache objects and hair
 * color. The owning client picks bMale at random in Awake, registers itself as LocalPlayerInstance
 * and, after one frame, loads settings. OnPhotonSerializeView sends snorActive and bMale as ints
 * from the owner and applies them on the other copies. Update then keeps the model pairs and
 * animator controller matched to bMale, and shows mustaches on remote copies. Hair color is rolled
 * on each client and is not part of the stream.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;
using Photon.Realtime;

public class TTStayinAlive : MonoBehaviourPunCallbacks, IPunObservable
{
	[Tooltip("The local player instance. Use this to know if the local player is represented in the Scene")]
	public static GameObject LocalPlayerInstance;
	
	public PhotonView photonView;
    public GameObject[] snorren;
    /// <summary>
    /// Sent over the network, so remote copies learn it from the owner.
    /// </summary>
    bool snorActive = false;

    public MeshRenderer[] hairMaterials;

    public bool bMale = false;
    public bool randomHair;

    public Animator animator;
    public RuntimeAnimatorController maleAnimator;
    public RuntimeAnimatorController femaleAnimator;
    public Material[] dorlezaClothesMatarials;
    public SkinnedMeshRenderer dorlezaClothes;

    public void ActivateSnor()
    {
        snorActive = true;

        foreach (GameObject snor in snorren)
        {
            snor.SetActive(true);
        }
    }

    #region IPunObservable implementation

    /// <summary>
    /// Reading must use the same order as writing, mustache first and then gender, or the values
    /// get swapped.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            // We own this player: send the others our data
            stream.SendNext(snorActive ? 1 : 0);
            stream.SendNext(bMale ? 1 : 0);
        }
        else
        {
            // Network player, receive data
            this.snorActive = (int)stream.ReceiveNext() == 1;
            this.bMale = (int)stream.ReceiveNext() == 1;
        }
    }

    #endregion

    private void Update()
    {        
        // One-shot reroll: while the flag is set, model and mustache syncing wait until the next
        // frame.
        if (randomHair)
        {
            RandomHairColor();
            randomHair = false;
        }
        else
        {
            if (photonView.IsMine == false)
            {
                foreach (GameObject snor in snorren)
                {
                    snor.SetActive(snorActive);
                }
            }

            // Element 0 is the model shown when bMale is false, so it being active while bMale is
            // true, or inactive while false, means a swap is needed.
            if (bMale == this.GetComponent<TTCameraLogic>().modelTransforms[0].gameObject.activeSelf)
            {
                Transform[] modelTransforms = this.GetComponent<TTCameraLogic>().modelTransforms;
                // Pairs are even index for the female model and odd for the male; with an odd
                // count, the last element is left untouched.
                for (int i = 0; i < modelTransforms.Length - 1; i += 2)
                {
                    modelTransforms[i].gameObject.SetActive(!bMale);
                    modelTransforms[i + 1].gameObject.SetActive(bMale);
                }

                if (bMale)
                {
                    animator.runtimeAnimatorController = this.maleAnimator;
                }
                else
                {
                    animator.runtimeAnimatorController = this.femaleAnimator;
                }
            }
        }
    }

    public void BeDorleza()
    {
        // Setting bMale lets the next Update switch to the male models and animator, and the
        // owner's stream carries it to the other clients.
        bMale = true;
        dorlezaClothes.materials = dorlezaClothesMatarials;
    }

    void RandomHairColor()
    {
        // Chance of no visible hair: 20 percent for male and 5 percent for female. All renderers
        // except the last two are hidden.
        if (Random.Range(0f, 1f) < (bMale ? 0.2f : 0.05f))
        {
            for (int i = 0; i < hairMaterials.Length - 2; i++)
            {
                hairMaterials[i].enabled = false;
            }
            return;
        }

        for (int i = 0; i < hairMaterials.Length; i++)
        {
            hairMaterials[i].enabled = true;
        }
        
        float h = Random.Range(0f, 1f);
        // Bends the hue toward 0.05: h = 0.55 gives 0.05 + 0.5^4 = 0.1125, while h = 0 stays about
        // 0.05. The top end is 0.05 + 0.95^4, about 0.865.
        h = 0.05f + Mathf.Sign(h - 0.05f) * Mathf.Pow(Mathf.Abs(h - 0.05f), 4f);

        // Saturation falls in 0.4 to 0.9 and leans toward the high end because of the square root.
        float s = Mathf.Sqrt(Random.Range(0f, 1f)) * 0.5f + 0.4f;
        float v = Random.Range(0f, 1f);
        // Value becomes r*r*s + 0.3, so it ranges from 0.3 up to 1.2 when r = 1 and s = 0.9.
        v *= v * s;
        v += 0.3f;

        Color haircolor = Color.HSVToRGB(h, s, v);

        for (int i = 0; i < hairMaterials.Length; i++)
        {
            foreach(Material mat in hairMaterials[i].materials)
                mat.color = haircolor;
        }
    }

    void Awake()
    {
        if (photonView.IsMine)
        {
            // 60 percent chance of male.
            if (Random.Range(0f, 1f) < 0.6f)
                bMale = true;
            else
                bMale = false;

            LocalPlayerInstance = this.gameObject;
            // Waits until the end of the frame, then loads settings on the first SettingsManager
            // found, including inactive ones.
            StartCoroutine(Delay1F());
        }
        // Runs on every copy, so each client picks its own hair color for each player.
        RandomHairColor();
    }

    private IEnumerator Delay1F()
    {
        yield return new WaitForEndOfFrame();
        ((SettingsManager)Resources.FindObjectsOfTypeAll(typeof(SettingsManager))[0]).LoadFromPlayerPrefs();
    }
}
