/*
 * Moves the local player's CharacterController each frame from axis input relative to cameraYaw,
 * and records the chosen stand, walk or run mode for MoveMode. Gravity accumulates in
 * verticalSpeed and is added to the horizontal movement. Whenever the controller is grounded,
 * verticalSpeed is zeroed and the jump count refilled. Drunkenness above 0.99 from PlayerDrinks
 * forces a slow walk. When SecretOkkieSniper.OkkiesFound reports 20 or more, run speed and jump
 * force rise and up to 512 air jumps are allowed.
 */
using UnityEngine;

namespace TorriRio
{
    public class PlayerMovement : Player_LocalMonoBehaviour
    {
        public enum EMoveMode { Stand = 0, Walk, Run };

        public Transform cameraYaw;

        public float walkSpeed = 1.5f;
        public float runSpeed = 4.5f;
        public float drunkSpeed = 0.5f;

        private CharacterController characterController;
        private PlayerDrinks drunk;
        private EMoveMode lastMoveMode;

        public Vector3 verticalSpeed = Vector3.zero;
        public float jumpForce = 4.0f;
        private int jumpCount = 1;

        /// <summary>
        /// Static, so every instance shares it. While it is true, running is the default and
        /// holding Run makes the player walk; Caps Lock flips it.
        /// </summary>
        private static bool bRunDefaultToggle = true;

        public EMoveMode MoveMode() { return lastMoveMode; }

        protected override void Awake()
        {
            base.Awake();
            drunk = GetComponent<PlayerDrinks>();
            characterController = GetComponent<CharacterController>();
            // The base Awake has already set enabled to isLocalPlayer, so remote avatars keep
            // their controller switched off.
            characterController.enabled = enabled;
        }

        public static bool IsRunKeyDown()
        {
            if (bRunDefaultToggle)
            {
                return !UnityEngine.Input.GetButton("Run");
            }
            return UnityEngine.Input.GetButton("Run");
        }
        public static void CapsLockSupport()
        {
            if (UnityEngine.Input.GetKeyDown(KeyCode.CapsLock))
            {
                bRunDefaultToggle = !bRunDefaultToggle;
            }
        }

        private void Update()
        {
            bool playerControlLock = PlayerStateInfo.isInMenu || GetComponent<PlayerAnimator>().IsEmoting();

            CapsLockSupport();

            EMoveMode moveMode = EMoveMode.Stand;
            Vector3 movement = Vector3.zero;
            if (!playerControlLock)
            {
                Vector3 directionInput = new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical"));
                // Input must exceed magnitude 0.5 to count. A diagonal such as (1,0,1), of length
                // 1.41, is then clamped to 1 so diagonals are no faster.
                if (directionInput.sqrMagnitude > 0.25f)
                {
                    float speed;
                    // Above 0.99, for example at the clamped maximum of 1.0, the run key is
                    // ignored.
                    if (drunk && drunk.drunkenness > 0.99f)
                    {
                        moveMode = EMoveMode.Walk;
                        speed = drunkSpeed;
                    }
                    else
                    {
                        moveMode = IsRunKeyDown() ? EMoveMode.Run : EMoveMode.Walk;
                        if (moveMode == EMoveMode.Run)
                        {
                            // With the default values the boosted run speed is 4.5 * 1.5 = 6.75.
                            speed = SecretOkkieSniper.OkkiesFound() >= 20 ? runSpeed * 1.5f : runSpeed;
                        }
                        else
                        {
                            speed = walkSpeed;
                        }
                    }

                    directionInput = cameraYaw.TransformDirection(Vector3.ClampMagnitude(directionInput, 1f));
                    movement = directionInput * speed;
                }
            }
            lastMoveMode = moveMode;

            verticalSpeed += Physics.gravity * Time.deltaTime;
            // verticalSpeed is added before the deltaTime scaling below, so like movement it is a
            // velocity.
            movement += verticalSpeed;

            characterController.Move(movement * Time.deltaTime);

            if (characterController.isGrounded) // reset jumps
            {
                // jumpForce is overwritten on every grounded frame, so the inspector value only
                // matters before the first landing.
                if (SecretOkkieSniper.OkkiesFound() >= 20)
                {
                    jumpForce = 8.111f;
                    jumpCount = 512;
                }
                else
                {
                    jumpForce = 5.0f;
                    jumpCount = 1;
                }
                verticalSpeed = Vector3.zero;
            }

            if (jumpCount > 0)
            {
                if (!playerControlLock && UnityEngine.Input.GetButtonDown("Jump"))
                {
                    jumpCount -= 1;
                    // Sets a velocity opposite to gravity, at jumpForce regardless of gravity's
                    // magnitude, replacing any fall speed. It takes effect in the next frame's
                    // Move.
                    verticalSpeed = Physics.gravity.normalized * -jumpForce;
                }
            }
        }
    }
}
