/*
 * Moves the player's CharacterController from keyboard input each frame, once UnblockPlayerMove
 * has cleared isBlocked, which starts true. GetInput reads crouch, run, jump, WASD and the Q kick
 * into inputVector, jumpVelocity and jumpingState. MovePlayer then applies gravity, resizes the
 * controller for crouching or standing, and moves it at crouch, walk or run speed. Trigger
 * callbacks hurt the player through PlayerHealth when it touches hazards recognised by name
 * prefix, with a shared cooldown for repeated damage.
 */
using UnityEngine;

public class PlayerMove : MonoBehaviour {

    CharacterController myCC;
    public float playerSpeed = 10f;
    public float momentumDamping = 5f;
    float chrouchingMovementSpeed = 2f; //vitesse de deplacement quand il est acroupis

    float crouchHeightY = 0.01f; //taille du controller quand il est accroupis
    float crouchRadius = 0.3f;
    float standingHeightY = 2f; //taille du controller quand il est debout
    float chrouchSpeed = 5f; //vitesse d'accroupissement (ou plutôt animation de l'accroupissement)
    float myGravity = -30f;
    float jumpHeight = 3f;
    bool isBlocked = true;
    /// <summary>
    /// Holds an absolute Time.time, not a duration; OnTriggerStay deals damage only after it has
    /// passed, and every hazard shares it.
    /// </summary>
    float triggerEndStayTime = 0.3f; // time before taking damage again

    public Animator camAnim;
    public Animator footAnim;

    public GameObject footPosition;
    public GameObject myBullet;

    bool isWalking;
    bool isRunning;

    Vector3 inputVector; // direction dans laquelle on doit avancer
    Vector3 movementVector;
    Vector3 jumpVelocity; //frenage ou non de la velocité

    bool isCrouching; //boolean pour savoir si il est accroupis ou pas

    /// <summary>
    /// Counts frames of movement input since the last ground reset; GetInput stops reading movement
    /// once it reaches 5.
    /// </summary>
    short jumpingState = 0;

    public AudioClip KickSound;
    AudioSource AudioPlayer;
    PlayerHealth _playerHealth;

    public PlayerFootSteps PlayerFootStepsAudio;
    // Use this for initialization
    void Start () {
        // CharacterController, AudioSource and PlayerHealth are expected on this same GameObject.
        myCC = GetComponent<CharacterController>();
        AudioPlayer = GetComponent<AudioSource>();

        _playerHealth = gameObject.GetComponent<PlayerHealth>();
    }


    public void DisableMove()
    {
        isBlocked = true;
        camAnim.SetBool("isWalking", false);
    }

    public void Dead()
    {
        myCC.radius = 0.1f;
    }
    
    // Update is called once per frame
    void Update () {
        // Nothing moves until UnblockPlayerMove is called, and DisableMove blocks movement again.
        if (isBlocked) return;


        GetInput();
        MovePlayer();
    }

    public void UnblockPlayerMove() {
        isBlocked = false;
    }

    /// <summary>
    /// Touching a hazard hurts at once and sets the cooldown: a Flame entered at t=10 deals 2, and
    /// further Flame damage from OnTriggerStay waits until after t=11. Names are matched by prefix,
    /// so a copy named such as Flame(Clone) still matches.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name.StartsWith("KillerBaseModel"))
        {
            _playerHealth.DamagePlayer(10);
            Vocal.Instance.PlayerHit(true);
            CanvasManager.Instance.PlayerHitAnimation();
            triggerEndStayTime = Time.time + 0.7f;
        }

        if (other.gameObject.name.StartsWith("Flame"))
        {
            _playerHealth.DamagePlayer(2);
            Vocal.Instance.PlayerHit(true);
            CanvasManager.Instance.PlayerHitAnimation();
            triggerEndStayTime = Time.time + 1f;
        }

        if (other.gameObject.name.StartsWith("Explo"))
        {
            _playerHealth.DamagePlayer(10);
            Vocal.Instance.PlayerHit(true);
            CanvasManager.Instance.PlayerHitAnimation();
            triggerEndStayTime = Time.time + 0.7f;
        }
    }

    /// <summary>
    /// Stay damage uses the same cooldown as enter, so in one frame at most one hazard here can
    /// deal damage. Electro hurts only here and Explo only on enter.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.name.StartsWith("KillerBaseModel") && triggerEndStayTime < Time.time)
        {
            _playerHealth.DamagePlayer(10);
            Vocal.Instance.PlayerHit(true);
            CanvasManager.Instance.PlayerHitAnimation();
            triggerEndStayTime = Time.time + 0.7f;
        }

        if (other.gameObject.name.StartsWith("Flame") && triggerEndStayTime < Time.time)
        {
            _playerHealth.DamagePlayer(3);
            Vocal.Instance.PlayerHit(false);
            CanvasManager.Instance.PlayerHitAnimation();
            triggerEndStayTime = Time.time + 1f;
        }

        if (other.gameObject.name.StartsWith("Electro") && triggerEndStayTime < Time.time)
        {
            _playerHealth.DamagePlayer(3);
            Vocal.Instance.PlayerHit(false);
            CanvasManager.Instance.PlayerHitAnimation();
            triggerEndStayTime = Time.time + 1f;
        }
    }


    void GetInput(){
        isCrouching = Input.GetKey(KeyCode.LeftControl);
        isRunning = Input.GetKey(KeyCode.LeftShift);

        // Jumping is refused while crouching; the next block also clears vertical speed and
        // jumpingState for a crouched, grounded player.
        if (myCC.isGrounded && !isCrouching) {
            if (Input.GetButtonDown("Jump")) {
                Vocal.Instance.PlayAudioJump();
                // Speed needed to reach jumpHeight: sqrt(3 * -2 * -30) ≈ 13.4 upward.
                jumpVelocity.y = Mathf.Sqrt(jumpHeight * -2f * myGravity);
                jumpingState = 1;
            } else {
                jumpingState = 0;
                jumpVelocity.y = 0;
            }
        }

        if (myCC.isGrounded && isCrouching)
        {
            jumpingState = 0;
            jumpVelocity.y = 0;
        }

        // Trace: on the ground with no jump, the state is reset to 0, a held key raises it to 1
        // and the check below makes it 2. In the air it is no longer reset, so held keys push it
        // to 3, 4 and 5. After that this block is skipped, and inputVector is neither steered nor
        // damped until landing.
        if (jumpingState < 5) {
            if (Input.GetKey(KeyCode.W) ||
                Input.GetKey(KeyCode.A) ||
                Input.GetKey(KeyCode.S) ||
                Input.GetKey(KeyCode.D)) {
                float xInput = 0;
                float zInput = 0;

                // Keys are checked in order, so D wins over A and S wins over W when both are
                // held.
                if (Input.GetKey(KeyCode.A))
                {
                    xInput = -1;
                }

                if (Input.GetKey(KeyCode.D))
                {
                    xInput = 1;
                }

                if (Input.GetKey(KeyCode.W))
                {
                    zInput = 1;
                }

                if (Input.GetKey(KeyCode.S))
                {
                    zInput = -1;
                }

                jumpingState++;

                inputVector = new Vector3(xInput, 0, zInput);
                // Normalising keeps diagonal input at length 1 so diagonals are not faster;
                // TransformDirection then turns it to the player's facing.
                inputVector.Normalize();
                inputVector = transform.TransformDirection(inputVector); 

                isWalking = true;

                if (isRunning) {
                    PlayerFootStepsAudio.PlayRunLoop();
                }else{
                    PlayerFootStepsAudio.PlayWalkLoop();
                }
                //player walking on ground
                if (jumpingState == 1) {
                    jumpingState = 2;
                }
            } else {
                // With no keys held, the vector eases toward zero: with momentumDamping 5 and a
                // 0.02 s frame, each frame keeps 90% of it.
                inputVector = Vector3.Lerp(inputVector, Vector3.zero, momentumDamping * Time.deltaTime);
                isWalking = false;

                PlayerFootStepsAudio.StopAllSound();

                //player walking on ground
                if (jumpingState == 1) {
                    jumpingState = 2;
                }
            }
        } 

        // A kick needs the static AnimationEventHandler.isFootActive to be false, and setting it
        // here allows only one kick until it is cleared again. Stop before Play restarts the clip
        // if it is already playing.
        if (myCC.isGrounded && Input.GetKey(KeyCode.Q) && !AnimationEventHandler.isFootActive )
        {
            AnimationEventHandler.isFootActive = true;
            footAnim.gameObject.SetActive(true);
            footAnim.SetTrigger("Shoot");
            AudioPlayer.clip = KickSound;
            AudioPlayer.Stop();
            AudioPlayer.Play();
            GameObject kick = Instantiate(myBullet, footPosition.transform.position, footPosition.transform.rotation);
            kick.GetComponent<BulletScript>().KickFire(myCC);
        } 

        if (!myCC.isGrounded) {
            PlayerFootStepsAudio.StopAllSound();
        }
    }

    void MovePlayer() {
        // Gravity builds every frame; when grounded, GetInput resets the vertical speed to zero.
        // Only the input is scaled by the movement speed.
        jumpVelocity.y += myGravity * Time.deltaTime;
        movementVector = inputVector;

        if (isCrouching) {
            HandleCrounch();
        } else {
            HandleStand();
        }

        // HandleStand may set isCrouching back to true when a ceiling is too close, so this test
        // can take the crouch branch even after Ctrl is released.
        if (isCrouching) {
            myCC.Move((movementVector * chrouchingMovementSpeed + Vector3.up * jumpVelocity.y) * Time.deltaTime);
            // The walk bob is cleared here, since this return skips the camera animator update below.
            camAnim.SetBool("isWalking", false);
            return;
        } else {
            // playerSpeed is overwritten on every standing frame, with 20 while LeftShift is held
            // and 10 otherwise, so a value set in the inspector does not last.
            if (isRunning) {
                playerSpeed = 20f;
            } else {
                playerSpeed = 10f;
            }

            myCC.Move((movementVector * playerSpeed + Vector3.up * jumpVelocity.y) * Time.deltaTime);
        }

        if(!isCrouching){
            camAnim.SetBool("isWalking", isWalking);
        }else{
            camAnim.SetBool("isWalking", false);
        }
    }

    void HandleCrounch() {
        // Example: at height 2, with chrouchSpeed 5 and a 0.02 s frame, the lerp factor is 0.1 and
        // the height becomes 1.801. Once the height is 0.06 or less, it snaps to 0.01.
        if (myCC.height > crouchHeightY){
            myCC.height = Mathf.Lerp(myCC.height, crouchHeightY, chrouchSpeed * Time.deltaTime);
            myCC.radius = crouchRadius;

            if(myCC.height - 0.05f <= crouchHeightY){
                myCC.height = crouchHeightY;
            }
        }
    }
    void HandleStand() {
        if (myCC.height < standingHeightY){
            RaycastHit hit;

            // The upward ray starts at transform.position and reaches 10 units. A hit nearer than
            // 1.99, the standing height minus the crouch height, keeps the player crouched and
            // lowers the controller. A farther hit or no hit grows it toward 2 with radius 0.8.
            if(Physics.Raycast(transform.position, transform.up, out hit, 10.0f))
            {
                if(hit.distance < standingHeightY - crouchHeightY){
                    isCrouching = true;
                    myCC.height = Mathf.Lerp(myCC.height, crouchHeightY, chrouchSpeed * Time.deltaTime);
                }else{
                    isCrouching = false;
                    myCC.height = Mathf.Lerp(myCC.height, standingHeightY, chrouchSpeed * Time.deltaTime);
                    myCC.radius = 0.8f;
                }
            }else{
                myCC.height = Mathf.Lerp(myCC.height, standingHeightY, chrouchSpeed * Time.deltaTime);
                myCC.radius = 0.8f;
                isCrouching = false;

            }
        }
    }
}
