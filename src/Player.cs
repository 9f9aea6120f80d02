/*
 * Moves a CharacterController-driven player in fixed steps: at ground speed in game state 0 and
 * with capped accelerating gravity in higher states, where SpeedUp and SlowDown ramp a multiplier
 * on the fall speed. Either the PC camera or the Rift cameras are active; Rift is chosen at start
 * when a sensor is found, and Home toggles between them. Start records the starting pose, and
 * Reset restores it and clears the speed, wind sound and speed particles; MainMenu also calls
 * Reset. Velocity is published from each step's position change. At quality level 1 the post
 * effects are turned off, and any collision in state 1 ends the run via FatController.Die.
 */
using UnityEngine;

[RequireComponent( typeof(CharacterController) )]
public class Player : MonoBehaviour {
	//===============================================================================================//
	public CharacterController controller {get; private set;}
	public Vector3 velocity {get; private set;}
	public static Player instance {get; private set;}

	//===============================================================================================//
	public CameraMode controlMode;

	/// <summary>
	/// Frame whose right and forward axes steer the horizontal input: the player transform for PC,
	/// or the first Rift camera.
	/// </summary>
	private Transform targetTransform;

	public OVRCameraController riftController;
	public Camera cameraPC;
	public OVRCamera[] cameraRift;

	//===============================================================================================//
	public float moveSpeedGround = 2;
	public float moveSpeedFalling = 120;

	public float fallingAcceleration = 20;
	public float fallingSpeedMax = 400;
	/// <summary>
	/// Grows while airborne up to fallingSpeedMax and is cleared whenever the controller is
	/// grounded.
	/// </summary>
	private float gravitySpeed = 0;

	[Range(0.0f, 1.0f)]
	public float speedUpPercent = 0.35f;
	[Range(0.0f, 1.0f)]
	public float slowDownPercent = 0.35f;
	/// <summary>
	/// Rate per second at which the fall multiplier ramps toward its speed-up or slow-down limit.
	/// </summary>
	public float changeSpeed = 0.5f;

	//===============================================================================================//
	private Vector3 startingPosition;
	private Quaternion startingRotation;
	private Quaternion cameraStartingRotation;
	/// <summary>
	/// Starting rotation for each Rift camera, in the same index order as cameraRift.
	/// </summary>
	private Quaternion[] cameraRiftStartingRotation;

	//===============================================================================================//
	public Fisheye fisheyeController;
	private Vector2 fisheyeStrength;

	public Vignetting vignettingController;
	private Vector3 vignettingStrength;

	public MotionBlur[] effectMotionBlur;
	public DepthOfFieldScatter[] effectDepthOfField;
	public SSAOEffect[] effectSSAO;
	public Bloom[] effectBloom;
	public Vignetting[] effectVignetting;
	public SunShafts[] effectSunShafts;

	public GameObject[] effectClouds;
	public ParticleSystem speedParticles;

	//===============================================================================================//
	private Vector3 direction = Vector3.zero;
	/// <summary>
	/// Multiplies only the gravity term, not steering, and stays between 1 - slowDownPercent and 1
	/// + speedUpPercent (0.65 to 1.35 with the defaults).
	/// </summary>
	private float fallingModifier = 1.0f;
	private Vector3 prev_pos = Vector3.zero;
	/// <summary>
	/// Scales the speed particles' alpha, 0.2 times this value: 0.4 when speeding up, 0 when
	/// slowing and 0.2 otherwise.
	/// </summary>
	private float particleAmount = 1.0f;
	public float maxLabelDistance = 350f;
	public float fadeLabelDistance = 300f;
	// Button presses last one rendered frame, which may run no physics step, so Update keeps them
	// until FixedUpdate reads them.
	private bool resetPressed, escapePressed, homePressed;

	//===============================================================================================//
	private void Start () {
		// Quality level 1 disables every listed effect, so each effect array must be assigned,
		// even if it is empty.
		if(QualitySettings.GetQualityLevel() == 1) {
			for(int x = 0; x < effectMotionBlur.Length; x++) effectMotionBlur[x].enabled = false;
			for(int x = 0; x < effectDepthOfField.Length; x++) effectDepthOfField[x].enabled = false;
			for(int x = 0; x < effectSSAO.Length; x++) effectSSAO[x].enabled = false;
			for(int x = 0; x < effectBloom.Length; x++) effectBloom[x].enabled = false;
			for(int x = 0; x < effectVignetting.Length; x++) effectVignetting[x].enabled = false;
			for(int x = 0; x < effectSunShafts.Length; x++) effectSunShafts[x].enabled = false;
			fisheyeController.enabled = false;

			cameraPC.renderingPath = RenderingPath.VertexLit;
		}

		velocity = Vector3.zero;
		prev_pos = this.transform.position;
		controller = this.gameObject.GetComponent<CharacterController>();
		startingPosition = this.transform.position;
		startingRotation = this.transform.rotation;

		cameraStartingRotation = cameraPC.transform.rotation;
		cameraRiftStartingRotation = new Quaternion[cameraRift.Length];
		for(int x = 0; x < cameraRift.Length; x++) {
			cameraRiftStartingRotation[x] = cameraRift[x].transform.rotation;
		}

		// Set only after the starting pose is captured, because MainMenu resets through this
		// instance.
		Player.instance = this;

		//do effect initial strength
		if(fisheyeController != null) {
			fisheyeStrength = new Vector2(fisheyeController.strengthX, fisheyeController.strengthY);
		}

		if(vignettingController != null) {
			vignettingStrength = new Vector3(vignettingController.intensity, vignettingController.blur, vignettingController.chromaticAberration);
		}

		// Resets before choosing a camera, so the recorded rotations are in place when the cameras
		// switch on.
		Reset();
		if(OVRDevice.SensorCount > 0) {
			ChangeCamera(CameraMode.Rift);
		} else {
			ChangeCamera(CameraMode.PC);
		}
	}
	
	//===============================================================================================//
	public enum CameraMode {
		PC,
		Rift
	}

	//===============================================================================================//
	public void ChangeCamera(CameraMode newmode) {
		controlMode = newmode;
		if(controlMode == CameraMode.PC) {
			targetTransform = this.transform;
			cameraPC.gameObject.SetActive(true);
			for(int x = 0; x < cameraRift.Length; x++) {
				cameraRift[x].gameObject.SetActive(false);
			}
		} else {
			// Rift mode needs at least one Rift camera, because steering reads its transform.
			targetTransform = cameraRift[0].transform;
			cameraPC.gameObject.SetActive(false);

			for(int x = 0; x < cameraRift.Length; x++) {
				cameraRift[x].gameObject.SetActive(true);
			}
		}
	}

	//===============================================================================================//
	public void Reset() {
		// Reset restores the pose and clears the motion but leaves gameState to the callers.
		FatController.instance.wind.Stop();
		FatController.instance.wind.volume = 0;

		speedParticles.enableEmission = false;

		this.transform.position = startingPosition;
		this.transform.rotation = startingRotation;
		cameraPC.transform.rotation = cameraStartingRotation;
		for(int x = 0; x < cameraRift.Length; x++) {
			cameraRift[x].transform.rotation = cameraRiftStartingRotation[x];
		}
		gravitySpeed = 0;
		velocity = Vector3.zero;
	}

	//===============================================================================================//
	private void OnControllerColliderHit() {
		// Only state 1 ends the run, so touching ground in state 0 does nothing.
		if(GameStates.gameState == 1) {
			FatController.instance.Die();
		}
	}

	//===============================================================================================//
	private void Update() {
		// ORs each press in so it survives until the next FixedUpdate consumes it.
		resetPressed |= Input.GetButtonDown("ResetJump");
		escapePressed |= Input.GetButtonDown("Escape");
		homePressed |= Input.GetKeyDown(KeyCode.Home);
	}

	//===============================================================================================//
	private void FixedUpdate() {
		if(GameStates.gameState >= 0) {
			// Turns the Rift cameras back on once play starts, since the pre-game branch disables
			// them.
			if(controlMode == CameraMode.Rift && !cameraRift[0].enabled) {
				for(int x = 0; x < cameraRift.Length; x++) {
					cameraRift[x].enabled = true;
				}
			}

			//===========================================================================================//
			if(Input.GetButton("SpeedUp")) {
				//SpeedUp
				fallingModifier = Mathf.Min(fallingModifier + Time.deltaTime * changeSpeed, 1 + speedUpPercent);
				particleAmount = 2.0f;
			} else if(Input.GetButton("SlowDown")) {
				//SlowDown
				fallingModifier = Mathf.Max(fallingModifier - Time.deltaTime * changeSpeed, 1 - slowDownPercent);
				particleAmount = 0;
			} else {
				// Releasing both buttons snaps the modifier back to 1 with no ramp.
				fallingModifier = 1;
				particleAmount = 1.0f;
			}

			//===========================================================================================//
			direction = targetTransform.right * Input.GetAxis ("Horizontal") + new Vector3(targetTransform.forward.x, 0, targetTransform.forward.z).normalized * Input.GetAxis ("Vertical");
			if(GameStates.gameState == 0) 
			{
				//Cloud World
				direction *= moveSpeedGround;
			} else {
				//Fatblank World
				direction *= moveSpeedFalling;

				if(speedParticles.enableEmission == false)
					speedParticles.enableEmission = true;

				speedParticles.startColor = new Color(speedParticles.startColor.r, speedParticles.startColor.g, speedParticles.startColor.b, 0.2f * particleAmount);
			}

			//===========================================================================================//
			if(!controller.isGrounded) {
				// Speed rises by fallingAcceleration per second up to the cap; with the defaults
				// 20 and 400, it reaches the cap after 20 seconds of falling.
				gravitySpeed = Mathf.Min(gravitySpeed + Time.deltaTime * fallingAcceleration, fallingSpeedMax);
				direction += Vector3.down * gravitySpeed * fallingModifier;
			} else {
				gravitySpeed = 0;
			}
			
			// Move takes a displacement, so the per-second direction is scaled by the step time.
			controller.Move(Time.deltaTime * direction);

			//===========================================================================================//
			// Velocity comes from the position change, so collisions are included in it.
			velocity = (this.transform.position - prev_pos) / Time.deltaTime;
			prev_pos = this.transform.position;

		} else {
			// to use before game starts
			if(controlMode == CameraMode.Rift && cameraRift[0].enabled) {
				for(int x = 0; x < cameraRift.Length; x++) {
					cameraRift[x].enabled = false;
					cameraRift[x].transform.rotation = cameraRiftStartingRotation[x];
				}
			}
			velocity = Vector3.zero;
		}

		// Reset only works during play, and it returns to the ground state 0.
		if(resetPressed && GameStates.gameState >= 0) {
			GameStates.gameState = 0;
			Reset();
		}

		// Escape shows the game-over screen; MainMenu.Reset also sets state -1 and resets the
		// player again.
		if(escapePressed) {
			Reset();
			MainMenu.instance.Reset("gameover");
			GameStates.gameState = -1;
		}

		if(homePressed) {
			if(controlMode == CameraMode.PC) {
				ChangeCamera(CameraMode.Rift);
			} else {
				ChangeCamera(CameraMode.PC);
			}
		}
		// Clears the latched presses after this step has handled them.
		resetPressed = escapePressed = homePressed = false;
	}
}
