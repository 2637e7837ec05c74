using UnityEngine;
using Photon.Pun;

/// <summary>
/// Local player controller: reads input only on the instance that is
/// TTStayinAlive.LocalPlayerInstance, moves through the CharacterController and drives the
/// Animator, while remote copies are reduced to a collider and a name label.
/// </summary>
public class TTPlayerLogic : MonoBehaviour
{
    enum MoveMode
    {
        Stand,
        Walk,
        Run
    }

    public Transform cameraYaw;         // The transform used for camera yaw. It is usually the parent of the camera itself. It's better to rotate this pivot instead of the camera so the character will and camera will rotate synchronously.
    public Transform modelTransform;    // The player model
    public PhotonView photonView;       // The PhotonView component attached to this gameobject


    public AudioListener audioListener;
	
	public float walkSpeed = 1.5f;
	public float runSpeed = 7.5f;
	public float jumpForce = 5f;
	public float modelSmoothTime = 0.01f;       // A smoothing value for model rotation.
	public float headThreshold = 45f;           // The tolerance of relative angle between model and camera yaw before the model start to rotate.

    [HideInInspector]
    public Vector3 verticalSpeed = Vector3.zero;    // Player's current vertical speed.
    

    private bool modelRotating;                 // Whether the model is rotating
    private CharacterController cc;
    private Animator ani;
    private Quaternion modelAngularVelocity;    // Player model's current angular velocity that is used for SmoothDamp

    public Collider networkCollider;
    bool bRunDefaultToggle = false;

    // Use this for initialization
    void Start()
	{
        cc = GetComponent<CharacterController>();

        ani = modelTransform.gameObject.GetComponent<Animator>();

        InitMultiplayer();
    }

    void InitMultiplayer()
    {
        TTCameraLogic ttCameraLogic = GetComponent<TTCameraLogic>();
        
        // Remote copies must not simulate movement or own the camera and listener, otherwise two
        // listeners and two input-driven controllers would exist in the scene.
        if (photonView.IsMine == false && PhotonNetwork.IsConnected == true)
        {
            
            
            // Make sure this can is disabled
            this.cc.enabled = false;
            // Make sure the network collider is enabled
            this.networkCollider.enabled = true;

            // Make sure the audio listener is disabled
            this.audioListener.enabled = false;
            
            // Make sure local only components are disabled
            this.GetComponent<TTCameraLogic>().enabled = false;
            this.GetComponent<TorriRio.PlayerDrinks>().enabled = false;
            this.GetComponent<TorriRio.Respawn>().enabled = false;

            //cameratransform voor eerste persoon uitzetten
            ttCameraLogic.cameraTransform.gameObject.SetActive(false);
                     

            // pointing at name
            if (photonView.Owner == null)
            {
                Debug.LogError("Player's photonView.Owner returned null!");
            }
            else
            {
                this.GetComponent<TorriRio.PlayerLabel>().SetName(photonView.Owner.NickName);
            }
          
        }

        // The local player's label is set to an empty name, and its model layer is updated by the
        // camera logic.
        if (photonView.IsMine == true && PhotonNetwork.IsConnected == true)
        {
            // dit is bewegende labeltje
            this.GetComponent<TorriRio.PlayerLabel>().SetName("");
            ttCameraLogic.UpdatePlayerModelLayer();
        }
    }
	
	// Parse the emote buttons. Numerical keys 0-9 select emote 1-10 respectively
	int ParseEmoteButton()
	{
		for(int i = 0; i < 10; i++)
		{
			// KeyCode.Alpha0 + i relies on the digit key codes being consecutive, so key 0 gives
			// emote 1 and key 9 gives emote 10.
			if (Input.GetKeyDown(KeyCode.Keypad0 + i) || Input.GetKeyDown(KeyCode.Alpha0 + i))
			{
				return i + 1;
			}
		}
		
		// Zero means no emote key this frame; DoEmotes treats it as "do nothing".
		return 0;
	}

	bool IsEmoting()
	{
		return ani.GetCurrentAnimatorStateInfo(0).IsName("Emotes");
	}

	bool IsDancing()
	{
		return ani.GetCurrentAnimatorStateInfo(0).IsName("Dances");
	}

	void DoEmotes()
	{
		int emoteVal = ParseEmoteButton();
        if (emoteVal == 0)
        {
            return;
        }

        // Holding Run while pressing a number picks a dance instead of an emote; the other float
        // is zeroed so the animator does not blend both.
        if (Input.GetButton("Run"))
        {
            ani.SetFloat("Dance", emoteVal);
            ani.SetFloat("Emote", 0f);
            ani.SetTrigger("StartDance");
            modelRotating = false;
            return;
        }
        ani.SetFloat("Emote", emoteVal);
        ani.SetFloat("Dance", 0f);
        ani.SetTrigger("StartEmote");
    }
		
	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		// Allow player to push rigidbodies by applying force to them
		if (gameObject != TTStayinAlive.LocalPlayerInstance)
			return;
		
		Rigidbody body = hit.collider.attachedRigidbody;
		if (body != null && !body.isKinematic)
		{
			// The controller's full velocity is added on each hit, so pushes build up over
			// consecutive frames of contact.
			body.velocity += hit.controller.velocity;
		}
	}

    // Update is called once per frame
    void Update()
    {
        if (this.gameObject != TTStayinAlive.LocalPlayerInstance)
            return;

        // While chat is open, or during an emote, movement, jumping and new emotes are suppressed
        // so typed keys do not move the avatar.
        bool chat = TTCameraLogic.IsChatPanelActive();

		if(Input.GetKeyDown(KeyCode.CapsLock))
		{
			bRunDefaultToggle = !bRunDefaultToggle;
		}

        if (!chat)
        {
            DoEmotes();
        }

        // Emotes are started before this check, so pressing a new emote still works while the chat
        // panel is closed even if an emote is already playing.
        chat |= IsEmoting();

        MoveMode mode = MoveMode.Stand;
        Vector3 horizontalSpeed = Vector3.zero;     // Player's current horizontal speed.
        float moveSpeed = 0f;

        if (!chat)
        {
            //Get horizontal input
            horizontalSpeed = new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical"));
            // Dead zone: a squared magnitude of 0.02 is about 0.14 of full stick deflection.
            if (horizontalSpeed.sqrMagnitude > 0.02f)
            {
				// Caps Lock flips the meaning of Run: with the toggle on, running is the default
				// and holding Run walks.
				if(bRunDefaultToggle)
				{
					mode = Input.GetButton("Run") ? MoveMode.Walk : MoveMode.Run;
				}
				else
				{
					mode = Input.GetButton("Run") ? MoveMode.Run : MoveMode.Walk;
				}
                
                moveSpeed = mode == MoveMode.Run ? runSpeed : walkSpeed;
                horizontalSpeed = cameraYaw.TransformDirection(Vector3.ClampMagnitude(horizontalSpeed, 1f));     // To camera's space
                modelRotating = true;       // Start rotating model if there is horizontal player input.
            }
        }

        Vector3 speed = horizontalSpeed * moveSpeed;   // The current speed of character for the frame

        // Gravity accumulates into verticalSpeed every frame, even when grounded, so the
        // controller is pressed into the floor and isGrounded stays reliable.
        verticalSpeed += Physics.gravity * Time.deltaTime;
        speed += verticalSpeed;

        cc.Move(speed * Time.deltaTime);

        // isGrounded reflects the Move call just above, so this block must stay after cc.Move.
        if (cc.isGrounded)
        {
            if (!chat && Input.GetButton("Jump"))
            {
                // Jump velocity points against gravity, so it still works if Physics.gravity is
                // not straight down.
                verticalSpeed = Physics.gravity.normalized * -jumpForce;
            }
            else
            {
                verticalSpeed = Vector3.zero;
            }
        }

        // Rotate model according to pivot's yaw.
        float angle = MathUtil.ModAngle(Vector3.Angle(modelTransform.forward, cameraYaw.forward));
        // Vector3.Angle is unsigned; the sign of the cross product's y gives left (negative) or
        // right (positive).
        if (angle != 0f)
            angle *= Mathf.Sign(Vector3.Cross(modelTransform.forward, cameraYaw.forward).y);

        // While dancing the head layers get no weight and the threshold can't start a turn, so the
        // dance plays facing forward.
        if (IsDancing())
            angle = 0f;

        // Once turning starts it continues until within 1 degree, so the model does not stop at
        // the threshold edge.
        if (modelRotating)      // When the model start to rotate, ignore threshold condition until it's synchronous with pivot yaw again.
        {
            modelTransform.rotation = TorriRio.Math.SmoothDamp(modelTransform.rotation, cameraYaw.rotation, ref modelAngularVelocity, modelSmoothTime);

            angle = MathUtil.ModAngle(Vector3.Angle(modelTransform.forward, cameraYaw.forward));
            if (angle != 0f)
                angle *= Mathf.Sign(Vector3.Cross(modelTransform.forward, cameraYaw.forward).y);

            // if angle is close to 0, stop model rotating
            if (Mathf.Abs(angle) < 1f)
                modelRotating = false;
        }
        else if (angle > headThreshold || angle < -headThreshold)   // If the angle is greater than threshold, start rotating to match pivot rotation.
        {
            modelRotating = true;
        }

        // Actual model rotation is done by applying 2 animation layers (aiming left and aiming right) and apply different weight to them according to the current angle.
        // Of course it can be done my rotating the model in LateUpdate without using any animation layer.
        ani.SetLayerWeight(1, Mathf.Clamp01(-angle / 90f));
        ani.SetLayerWeight(2, Mathf.Clamp01(angle / 90f));
        // Stand, Walk and Run map to Speed 0, 0.5 and 1 through the enum order, so reordering
        // MoveMode changes the animation.
        ani.SetFloat("Speed", (int)mode * 0.5f);
        // Any movement cancels a dance.
        if (mode != MoveMode.Stand)
        {
            ani.SetFloat("Dance", 0f);
        }
    }
}
