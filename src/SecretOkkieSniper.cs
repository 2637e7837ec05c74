/*
 * Tracks the collectible objects tagged Okkie in the scene and lets the player find them by aiming
 * the main camera at them. Each frame a ray is cast from the camera along its forward direction.
 * While the ray stays on a SecretOkkie-layer collider for the configured time, the object's first
 * child gets its Okkie marked, which shows its hint. Pressing E or the left mouse button while the
 * first child is still active counts the object as found. A find posts an announcement, plays a
 * random clip, swaps the first child for the second and saves the find in PlayerPrefs. Awake
 * restores earlier finds from those keys, so the static accessors report saved progress, but they
 * only work once an instance has run Awake.
 */
using UnityEngine;
using TorriRio;
using System.Collections;

[RequireComponent( typeof( AudioSource ) )]
public class SecretOkkieSniper : MonoBehaviour
{
    /// <summary>
    /// Maximum ray length in world units; objects farther away are never hit.
    /// </summary>
    public float distance = 50f;
    /// <summary>
    /// Seconds of continuous aim needed before a mark, and also the duration passed to Mark.
    /// </summary>
    public float time = 1.5f;
    public AudioClip[] okkieSounds;
    public bool okkiesFromPlayerPrefs = true;
    
    private GameObject[] okkies;
    /// <summary>
    /// Built in Awake as every layer except Player, so the ray passes through the player's own
    /// colliders.
    /// </summary>
    private int layerMask;
    private int layerHit;
    private int okkiesFound;
    /// <summary>
    /// Countdown toward the next mark; it restarts from time after each mark and whenever the ray
    /// hits a non-SecretOkkie collider.
    /// </summary>
    private float targetTime;

    public float rotateSpeed = 12f;
    public float translateSpeed = 4f;
    /// <summary>
    /// Static, so readers get the value written by the most recent Update; each value lies in
    /// -1..1.
    /// </summary>
    public static float bobble_a;
    public static float bobble_t;
    public float rotateFase = 0f;
    public float translateFase = 0f;
    
    private AudioSource audioooh;

    /// <summary>
    /// Set in Awake, so with several instances the static accessors use the one that woke last.
    /// </summary>
    private static SecretOkkieSniper singleton;

    /// <summary>
    /// Scene name plus a fixed suffix, prepended to each object name to form its PlayerPrefs key.
    /// </summary>
    private string levelPrefix;

 

    public static int OkkiesFound()
    {
        // Dereferences singleton, so this throws NullReferenceException if no instance has woken
        // yet.
        return singleton.okkiesFound;
    }

    public static void SetOkkies( int num )
    {
        // Overwrites the count only; saved PlayerPrefs keys and the objects' child states are left
        // unchanged.
        singleton.okkiesFound = num;
    }

    public static int TotalOkkies()
    {
        return singleton.okkies.Length;
    }

    public static bool AllOkkiesFound()
    {
        return singleton.okkiesFound == singleton.okkies.Length;
    }

    void Awake()
    {
        // Awake also overwrites okkiesFound, so restored progress replaces any earlier SetOkkies
        // value.
        singleton = this;
        audioooh = GetComponent<AudioSource>();
        // Clips only play through the explicit Play call on a find.
        audioooh.loop = false;
        audioooh.playOnAwake = false;

        okkiesFromPlayerPrefs = true;

        okkiesFound = 0;

        levelPrefix = gameObject.scene.name + "2022";
        // FindGameObjectsWithTag returns only active objects, so inactive okkies are left out of
        // the total and are never restored.
        okkies = GameObject.FindGameObjectsWithTag( "Okkie" );
        
        foreach (GameObject okkie in okkies)
        {
            // GetInt returns 0 for a missing key, so only a stored 1 counts as found.
            if (okkiesFromPlayerPrefs == true && PlayerPrefs.GetInt( levelPrefix + okkie.name ) == 1)
            {
                // Same child swap as a live find in Update; the two places must stay in step or
                // restored okkies will look different from freshly found ones.
                okkie.transform.GetChild( 0 ).gameObject.SetActive( false );
                okkie.transform.rotation = Quaternion.identity;
                okkie.transform.GetChild(1).gameObject.SetActive( true );
                okkiesFound++;
            }
        }

        targetTime = time;
        layerMask = ~LayerMask.GetMask( "Player" );
        layerHit = LayerMask.NameToLayer( "SecretOkkie" );
    }

    /// <summary>
    /// The all-found check comes first, so a milestone count equal to the total shows the all-found
    /// message instead; with 21 okkies, the 21st find says all found. The other checks are exact
    /// equality tests, so their order among themselves does not matter.
    /// </summary>
    void OkkieFound( bool isInit = false )
    {
        if (okkiesFound == okkies.Length)
        {
            Announcement.announcement = "You found all secret okkies, get a fucking life!";
            return;
        }

        if (okkiesFound == 3)
        {
            Announcement.announcement = "Okkie " + okkiesFound + " of " + okkies.Length + ", Unlocked a golf cart!";
            return;
        }

        if (okkiesFound == 8)
        {
            Announcement.announcement = "Okkie " + okkiesFound + " of " + okkies.Length + ", Unlocked a tractor!";
            return;
        }

        if (okkiesFound == 17)
        {
            Announcement.announcement = "Okkie " + okkiesFound + " of " + okkies.Length + ", Unlocked your inner Cinderella";
            return;
        }

        if (okkiesFound == 20)
        {
            Announcement.announcement = "Okkie " + okkiesFound + " of " + okkies.Length + ", Unlocked (almost) unlimited jumps!!!";
            return;
        }

        if (okkiesFound == 21)
        {
            Announcement.announcement = "Okkie " + okkiesFound + " of " + okkies.Length + ", (also faster running with 20, I forgot to mention)!";
            return;
        }

        if (okkiesFound == 42)
        {
            Announcement.announcement = "Okkie " + okkiesFound + " of " + okkies.Length + ", Achtung panzer!";
            return;
        }

        if (okkiesFound == 28)
        {
            Announcement.announcement = "Okkie " + okkiesFound + " of " + okkies.Length + ", MOO!";
            return;
        }

        if (okkiesFound == 33)
        {
            Announcement.announcement = "Okkie " + okkiesFound + " of " + okkies.Length + ", Unlocked garlic breath!";
            return;
        }

        if (okkiesFound == 37)
        {
            Announcement.announcement = "Okkie " + okkiesFound + " of " + okkies.Length + ", Skunny Karts mode on!";
            return;
        }
        if (okkiesFound == 23)
        {
            Announcement.announcement = "Okkie " + okkiesFound + " of " + okkies.Length + ", Jeg ligger vandret i luften!";
            return;
        }

        if (okkiesFound == 46)
        {
            Announcement.announcement = "Okkie " + okkiesFound + " of " + okkies.Length + ", Ukrainian tractor Unlocked!";
            return;
        }

        if (okkiesFound == 49)
        {
            Announcement.announcement = "Okkie " + okkiesFound + " of " + okkies.Length + ", Harry Potter mode on!";
            return;
        }

        if (okkiesFound == 11)
        {
            Announcement.announcement = "Okkie " + okkiesFound + " of " + okkies.Length + ", but nothing happened!";
            return;
        }

        if (okkiesFound == 35)
        {
            Announcement.announcement = "Okkie " + okkiesFound + " of " + okkies.Length + ", and still nothing happened!";
            return;
        }



        // Any count without its own message falls through to this generic one.
        Announcement.announcement = "You found Secret Golden Okkie " + okkiesFound + " of " + okkies.Length + "!";
    }


    // Wacht 1 frame
    private System.Collections.IEnumerator StartupOkkieFoundCallback()
    {
        yield return new WaitForEndOfFrame();
    }

    void Start()
    {
        StartCoroutine( StartupOkkieFoundCallback() );
    }

    void Update()
    {
        // Computed before the camera check, so both values keep updating even when no main camera
        // exists.
        bobble_a = Mathf.Sin(Time.time * rotateSpeed + rotateFase);
        bobble_t = Mathf.Sin(Time.time * translateSpeed + translateFase);

        RaycastHit hit;
        Camera mainCamera = Camera.main;
        Transform camera = mainCamera != null ? mainCamera.transform : null;
        if (camera == null)
        {
            Debug.LogWarning( "Secret Okkie sniper can't find main camera transform." );
            return;
        }

        // No raycast runs while in a menu, and a miss leaves targetTime unchanged rather than
        // resetting it.
        if ( false == PlayerStateInfo.isInMenu  && Physics.Raycast( camera.position, camera.TransformDirection( Vector3.forward ), out hit, distance, layerMask ) )
        {
            if (layerHit == hit.transform.gameObject.layer)
            {
                // The parent of the hit collider is treated as the okkie root: child 0 holds the
                // Okkie in its unfound state and child 1 the found state.
                GameObject hitObject = hit.collider.transform.parent.gameObject;
                // The countdown runs across frames while aiming at any SecretOkkie object. With
                // time 1.5, at 60 fps it takes about 90 frames, then Mark(1.5) shows the hint for
                // 1.5 s and the countdown restarts, so steady aim re-marks every 1.5 s.
                targetTime -= Time.deltaTime;
                if (targetTime <= 0f)
                {
                    hitObject.transform.GetChild(0).GetComponent<Okkie>().Mark(time);
                    targetTime = time;
                }

                // Child 0 is disabled after a find, so checking activeSelf stops the same object
                // from being counted twice.
                if ((Input.GetKeyDown(KeyCode.E) || Input.GetMouseButtonDown(0)) && hitObject.transform.GetChild( 0 ).gameObject.activeSelf)
                {
                    // Incremented before OkkieFound so the announcement shows the new count.
                    okkiesFound++;
                    OkkieFound();

                    if (okkieSounds != null && okkieSounds.Length > 0)
                    {
                        audioooh.clip = okkieSounds[Random.Range(0, okkieSounds.Length)];
                        // Rewinds playback so a reused clip starts from the beginning.
                        audioooh.time = 0f;
                        audioooh.Play();
                    }
                    
                    hitObject.transform.GetChild( 0 ).gameObject.SetActive( false );
                    hitObject.transform.rotation = Quaternion.identity;
                    hitObject.transform.GetChild( 1 ).gameObject.SetActive( true );

                    // Keys use only the object name, so objects sharing a name share one saved
                    // flag.
                    PlayerPrefs.SetInt( levelPrefix + hitObject.name, 1 );
                    PlayerPrefs.Save();
                }
            }
            else
            {
                // Aiming at anything other than a SecretOkkie collider restarts the full
                // countdown.
                targetTime = time;
            }
        }
    }
}
