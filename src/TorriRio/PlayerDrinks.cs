/*
 * Tracks how drunk the local player is and drives visuals from that value. SpawnBeer attaches a
 * drink prop and reads its swig count and per-swig strength from DrinkInfo. Each R press in Update
 * calls Drink, which adds strength, plays a slurp and fades an animator layer in and out. The last
 * swig detaches the prop and throws it as a physics object. Update lowers drunkenness while vomit
 * particles emit, and slowly once a quiet period has passed. It then feeds the 0 to 1 value to the
 * animator and to three post-processing materials.
 */
using System.Collections;
using UnityEngine;

namespace TorriRio
{
    public class PlayerDrinks : Player_LocalMonoBehaviour
    {
        [UnityEngine.SerializeField]
        private UnityEngine.Transform propLocator;
        /// <summary>
        /// Null when no drink is held. SpawnBeer refuses a new prop while this is set, and Drink
        /// clears it after the last swig.
        /// </summary>
        private GameObject currentBeer;

        /// <summary>
        /// Kept in the 0 to 1 range by clamping, and every visual effect set in Update is derived
        /// from it.
        /// </summary>
        public float drunkenness = 0.0f;
        private int swigs = 0;
        private float beerSwigStrength = 0.0f;

        public float maxVolume = 1;
        [UnityEngine.SerializeField]
        private UnityEngine.Transform cameraTransform;
        [UnityEngine.SerializeField]
        private float beerThrowStrengthMin = 1.0f;
        [UnityEngine.SerializeField]
        private float beerThrowStrengthMax = 2.0f;

        [UnityEngine.SerializeField]
        private UnityEngine.AudioSource audioSource;
        [UnityEngine.SerializeField]
        private UnityEngine.AudioClip[] slurpSounds = new UnityEngine.AudioClip[0];

        private float aniT = 0.0f;
        private Coroutine drinkAnimation;
        [UnityEngine.SerializeField]
        private Animator animator;

        [UnityEngine.SerializeField]
        private float bloomSober = 0.05f, bloomDrunk = 2.0f;
        [UnityEngine.SerializeField]
        private float exposureSober = 1.0f, exposureDrunk = 3.0f;

        private Material bloomMtl, exposureMtl;
        private Material drunkMtl;

        [UnityEngine.HideInInspector]
        public float settingsBloomFactor = 1.0f;
        
        /// <summary>
        /// Reset to saturationTime on each swig and counted down in Update; sobering starts only
        /// once it drops below zero.
        /// </summary>
        private float saturationTimer = 0;

        [UnityEngine.SerializeField]
        private ParticleSystem vomit;
        [UnityEngine.SerializeField]
        private float vomitEfficiency = 1.0f;
        [UnityEngine.SerializeField]
        private float saturationTime = 10.0f, soberRate = 100.0f;

        public void SpawnBeer(GameObject prefab)
        {

            if (currentBeer != null) return;

            // The prop is parented under propLocator so it moves with it. Its DrinkInfo sets
            // swigs, and swigs above zero is what lets Update accept the drink key.
            currentBeer = Instantiate(prefab, propLocator);
            swigs = currentBeer.GetComponent<DrinkInfo>().numSwigs;
            beerSwigStrength = currentBeer.GetComponent<DrinkInfo>().drunkenPerSwig;

        }   

        /// <summary>
        /// Raises the weight of animator layer 3 over the first 0.5 s and lowers it over the last
        /// 0.5 s of a 2.0835 s run. For example, at aniT 0.25 the weight is min(1, 0.5) = 0.5, and
        /// mid-run it is 1.
        /// </summary>
        private IEnumerator DrinkAnimation()
        {
            aniT = 0;
            while(aniT < 2.0835f)
            {
                aniT += Time.deltaTime;
                animator.SetLayerWeight(3, Mathf.Min(Mathf.Clamp01((2.0835f - aniT) / 0.5f), Mathf.Clamp01(aniT / 0.5f)));
                yield return null;
            }
            // Zeroed explicitly because the last loop frame can leave a small positive weight.
            animator.SetLayerWeight(3, 0);
        }

        public void Drink()
        {
            // The volume is reread from the SFX setting on every swig, but it is applied only when
            // the source is idle.
            maxVolume = PlayerPrefs.GetFloat("SettingsSFXSlider");

            if (!(audioSource.isPlaying))
            {
                audioSource.volume = maxVolume;
            }
            audioSource.PlayOneShot(slurpSounds[Random.Range(0, slurpSounds.Length)]);
            drunkenness += beerSwigStrength;
            drunkenness = Mathf.Clamp01(drunkenness);
            // Each swig restarts the quiet period, which delays sobering.
            saturationTimer = saturationTime;
            // Any running fade is stopped first, so two quick swigs never have two loops writing
            // the layer weight at once.
            if (drinkAnimation != null) StopCoroutine(drinkAnimation);
            drinkAnimation = StartCoroutine(DrinkAnimation());
            swigs--;
            // When the count runs out the prop becomes a free bottle. Its collider is turned on,
            // BarManager.myBeerBottle points to it, it gains a Rigidbody and it leaves the
            // hierarchy. Clearing currentBeer lets SpawnBeer attach a new prop.
            if (swigs == 0)
            {
                BarManager.myBeerBottle =  currentBeer; 
                currentBeer.GetComponent<Collider>().enabled = true;

                currentBeer.AddComponent<BeerBottleManager>();

                Rigidbody rb = currentBeer.AddComponent<Rigidbody>();
                rb.drag = 0.8f;
                rb.angularDrag = 0.8f;
                currentBeer.transform.parent = null;
                float beerSpeed = Random.Range(beerThrowStrengthMin, beerThrowStrengthMax);
                // The direction lies halfway between straight up and camera forward, so a level
                // camera throws at 45 degrees upward. The speed is a random value between the min
                // and max throw strengths.
                rb.velocity = (Vector3.up + cameraTransform.forward).normalized * beerSpeed;
                currentBeer = null;
            }
        }

        private void Update()
        {
            bool isChatOpen = TTCameraLogic.IsChatPanelActive();
            if (swigs > 0 && !isChatOpen && Input.GetKeyDown(KeyCode.R))
            {
                Drink();
            }

            // With vomitEfficiency 1, a drunkenness of 1 drains to zero after one second of
            // emission.
            if (vomit.isEmitting)
            {
                drunkenness -= Time.deltaTime * vomitEfficiency;
            }

            drunkenness = Mathf.Clamp01(drunkenness);
            saturationTimer -= Time.deltaTime;
            if (saturationTimer < 0)
            {
                // With soberRate 100 this removes 0.01 per second, so going from 1 to 0 takes 100
                // s once the timer has run out.
                drunkenness -= Time.deltaTime / soberRate;
            }
            animator.SetFloat("Drunk", drunkenness);

            // The materials are looked up in the first Update and then cached. They are entries
            // 18, 19 and 20 of the main camera's PostProcessingStack.
            if (bloomMtl == null)
            {
                var ppStack = Camera.main.GetComponent<PostProcessingStack>();
                bloomMtl = ppStack.stack[18].mtl;
                exposureMtl = ppStack.stack[19].mtl;
                drunkMtl = ppStack.stack[20].mtl;
            }

            bloomMtl.SetFloat("uBloom", settingsBloomFactor * Mathf.Lerp(bloomSober, bloomDrunk, drunkenness));
            exposureMtl.SetFloat("uExposure", Mathf.Lerp(exposureSober, exposureDrunk, drunkenness));
            // The value is cubed so the effect stays faint until drunkenness is high: 0.5 gives
            // 0.125, and 0.9 gives about 0.73.
            drunkMtl.SetFloat("uDrunkenness", (drunkenness * drunkenness * drunkenness));
        }
    }
}
