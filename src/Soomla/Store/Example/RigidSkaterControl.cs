/*
 * Drives a physics skateboard rider from joystick and touch input. Update reads input, checks
 * ground and obstacles, and sets scalar speed, turning and animations; FixedUpdate turns that
 * speed into rigidbody velocity along the stored forward direction and adds its own gravity. The
 * needsRestart flag gates both: Fall sets it and shows the respawn screen, and DontNeedsRestart
 * moves the rider to the last checkpoint and clears it. Trick-area triggers can freeze time and
 * show trick buttons; releasing a touch on one runs performTrick, which plays the clip and adds
 * points through the level manager, as Hit and pickups also do.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Soomla.Store.Example {
    [RequireComponent (typeof (CapsuleCollider))]
    [RequireComponent (typeof (Rigidbody))]
    public class RigidSkaterControl : MonoBehaviour {

        /// <summary>
        /// Cap on curSpeed; acceleration stops once curSpeed reaches it, and the Boost animation
        /// plays only below maxSpeed minus 2.
        /// </summary>
        public float maxSpeed = 700;
        /// <summary>
        /// Speed lost per second while the vertical input is negative, applied toward zero from
        /// either sign.
        /// </summary>
        public float brakePower = 5;
        /// <summary>
        /// Yaw in degrees per second at full horizontal input on the ground; with 90 and full stick
        /// at 60 fps the rider turns 1.5 degrees per frame.
        /// </summary>
        public float rotationSpeed = 90;
        /// <summary>
        /// Multiplier on rotationSpeed while airborne, so the default 2 gives 180 degrees per
        /// second at full input.
        /// </summary>
        public float inAirRotateScale = 2;


        /// <summary>
        /// Acceleration of the custom gravity FixedUpdate adds, since Awake turns off the
        /// rigidbody's own gravity; it also feeds the jump speed formula.
        /// </summary>
        public float gravity = 10;
        public float jumpHeight = 2;
        public Transform startPosition;
        /// <summary>
        /// Position at Start, used only in freeride mode as the return point from a death area.
        /// </summary>
        private Vector3 freeRideStartPos;

        private float yBefore;
        /// <summary>
        /// Scalar forward speed; FixedUpdate multiplies it by deltaTime and currentForwardVector to
        /// get velocity. Tricks need at least 100, and an obstacle causes a fall only above 100.
        /// </summary>
        private float curSpeed;

        public float horizontalFriction;
        public float accelerationHorizontal;

        private bool grounded = false;

        /// <summary>
        /// Facing captured on each grounded frame, so in the air it keeps the takeoff direction;
        /// movement follows it and the landing check compares against it.
        /// </summary>
        private Vector3 currentForwardVector;

        /// <summary>
        /// Downward ray length used by IsGrounded, which adds 0.1 to it.
        /// </summary>
        private float distToGround;

        public Transform colliderRayCastStart;

        /// <summary>
        /// When true, the joystick's axes override the keyboard vertical axis, grounded turning and
        /// the choice of turn animation.
        /// </summary>
        private bool useJoystick = true;

        public AudioClip skatingLoopSound;
        public AudioClip pedalSound;
        public AudioClip ollieSound;
        public AudioClip fallSound;
        public AudioClip fallAltSound;
        public AudioClip collectSound;
        private AudioSource loopAudio;
        private AudioSource trickAudio;
        
        /// <summary>
        /// While true, Update skips all input and motion and FixedUpdate sets no velocity; Fall
        /// sets it and DontNeedsRestart clears it.
        /// </summary>
        public bool needsRestart = false;

        /// <summary>
        /// True outside any SkatePark trigger; while true a bad landing only stops the rider
        /// instead of calling Fall(2).
        /// </summary>
        private bool dontCheckWrongterrain = true;

        public Animation anim;

        /// <summary>
        /// Set inside a Rampa trigger; FixedUpdate then drops the horizontal part of the grounded
        /// velocity.
        /// </summary>
        private bool onRampa;

        public Joystick joystickMovement;

        /// <summary>
        /// Number of remaining physics steps that reapply the jump velocity; JumpAction sets 3 and
        /// Update clears it once the rider is airborne.
        /// </summary>
        private int jumpPressed = 0;

        private bool jumpPressedBool;

        public LevelManager levelManagerScript;
        //hit
        public float energyTime;
        /// <summary>
        /// Gates Hit; cleared on each hit and set again by AllEnergy after energyTime seconds.
        /// </summary>
        public bool canHit;
        public Animator animatorEnergy;
        public FightTriggerCheck leftCheckFight;
        public FightTriggerCheck rightCheckFight;
        /// <summary>
        /// Set for 2 seconds after a respawn so the first landing is not judged by the
        /// landing-angle check.
        /// </summary>
        private bool fallAfterRestart;
        public CheckPointsCollector checkPointsScript;

        public int numberOfKnockouts = 0;
        public int numberOfCollectedScore = 0;

        /// <summary>
        /// True only while inside a TrickArea after the menu has been opened there; TrickAction
        /// does nothing without it.
        /// </summary>
        private bool canPressTricks = false;
        /// <summary>
        /// Marks that the trick menu was opened in the current TrickArea so entering triggers again
        /// doesn't reopen it; cleared on exit or when a touch ends off the buttons.
        /// </summary>
        private bool tricksInAction = false;
        /// <summary>
        /// Set while inside a TrickArea, where jumps use the larger 3·h·g factor.
        /// </summary>
        private bool onTheTrampoline = false;
        private string missionName;

        /// <summary>
        /// Set by a touch that begins on a TrickButton; move and release handling, and opening the
        /// menu in a TrickArea, all require it.
        /// </summary>
        private bool pressedTrickButton = false;
        public GameObject WrongWayTitle;

        public GameObject SlowMoObj;
        public Text SlowMoText;
        //Trick1
        public GameObject Trick1Btn;
        public Button Trick1BtnScr;
        public GameObject Trick1Light;
        public Text Trick1Name;
        public Text Trick1Points;
        //Trick2
        public GameObject Trick2Btn;
        public Button Trick2BtnScr;
        public GameObject Trick2Light;
        public Text Trick2Name;
        public Text Trick2Points;
        //Trick3
        public GameObject Trick3Btn;
        public Button Trick3BtnScr;
        public GameObject Trick3Light;
        public Text Trick3Name;
        public Text Trick3Points;
        //Trick4
        public GameObject Trick4Btn;
        public Button Trick4BtnScr;
        public GameObject Trick4Light;
        public Text Trick4Name;
        public Text Trick4Points;
        //Trick5
        public GameObject Trick5Btn;
        public Button Trick5BtnScr;
        public GameObject Trick5Light;
        public Text Trick5Name;
        public Text Trick5Points;
        //Trick6
        public GameObject Trick6Btn;
        public Button Trick6BtnScr;
        public GameObject Trick6Light;
        public Text Trick6Name;
        public Text Trick6Points;


        /// <summary>
        /// Rotation is frozen so only this script turns the rider, and built-in gravity is off
        /// because FixedUpdate applies its own.
        /// </summary>
        void Awake () {
            rigidbody.freezeRotation = true;
            rigidbody.useGravity = false;
        }
        void Start () {
            // The mission name decides which total the level manager's time text shows: score in
            // Arcade, knockouts in Knockout.
            missionName = PlayerPrefs.GetString("ChoosenMission");
            if (PlayerPrefs.GetInt("Freeride") == 1) {
                freeRideStartPos = transform.position;
            }
            // Starts in the stopped state, so no input or movement is handled until
            // DontNeedsRestart runs.
            needsRestart = true;
                
                
            //getting the distance from the ground collider to the cube 
            CapsuleCollider capsuleCollider = collider as CapsuleCollider;
            // Half the collider's world height minus its local center height; IsGrounded casts
            // this far plus 0.1.
            distToGround = capsuleCollider.bounds.extents.y - capsuleCollider.center.y;

            //set parameters for animations
            anim.wrapMode = WrapMode.Default;
            // Most trick and hit clips run at double speed; Manual, 360 flip and Kickflip keep
            // normal speed.
            anim["Backside 360"].speed = 2;
            anim["Backside 720"].speed = 2;
            anim["Backside 1080"].speed = 2;
            anim["Spin KickTrick"].speed = 2;
            anim["Manual"].speed = 1;
            anim["Backside 5-0"].speed = 2;
            anim["360 flip"].speed = 1;
            anim["Trick3"].speed = 2;
            anim["Judo Air"].speed = 2;
            anim["Kickflip"].speed = 1;
            anim["Jump"].speed = 2;
            anim["RightHit"].speed = 2;
            anim["LeftHit"].speed = 2;
            anim["DoubleHit"].speed = 2;
                
            // The loop plays for the whole life of the rider, stopped only from a fall to the respawn.
            // Update fades it by volume instead of starting and stopping it.
            loopAudio = gameObject.AddComponent <AudioSource> ();
            loopAudio.playOnAwake = false;
            loopAudio.clip = skatingLoopSound;
            loopAudio.volume = 0;
            loopAudio.loop = true;
            loopAudio.Play ();

            // Separate source for one-shot effects so they play over the loop without replacing
            // its clip.
            trickAudio = gameObject.AddComponent <AudioSource> ();
            // Seeds the movement direction so the first frames move along the spawn facing.
            currentForwardVector = transform.forward;
        }

        /// <summary>
        /// Performs one attack when the energy is full: starts the recharge timer and slows the
        /// energy bar animation to match, then knocks down the enemy in the left check, else the
        /// right, for 300 points and one knockout; with no enemy in either it only plays the
        /// DoubleHit animation.
        /// </summary>
        public void Hit () {
            if (canHit) {
                canHit = false;
                Invoke ("AllEnergy", energyTime);
                // Example: with speed 1 and energyTime 2 the bar plays at 0.25; AllEnergy restores
                // speed 1.
                animatorEnergy.speed = animatorEnergy.speed / (energyTime * 2);
                animatorEnergy.SetTrigger ("EnergyBarAnim");
                if (leftCheckFight.enemyCollider != null) {
                    //kick
                    anim.CrossFade ("LeftHit");
                    leftCheckFight.enemyCollider.GetComponent <BotsController> ().Fall (1);
                    levelManagerScript.AddTrickScreen (false, 300, "Knockout");
                
                    numberOfCollectedScore += 300;
                    // The shared counter text shows whichever total matches the mission.
                    if (missionName == "Arcade") {
                        levelManagerScript.timeCounterText.text = numberOfCollectedScore.ToString ();
                    }
                
                    numberOfKnockouts += 1;
                    if (missionName == "Knockout") {
                        levelManagerScript.timeCounterText.text = numberOfKnockouts.ToString ();
                    }
                } else if (rightCheckFight.enemyCollider != null) {
                    anim.CrossFade ("RightHit");
                    rightCheckFight.enemyCollider.GetComponent <BotsController> ().Fall (1);
                    levelManagerScript.AddTrickScreen (false, 300, "Knockout");
                
                    numberOfCollectedScore += 300;
                    if (missionName == "Arcade") {
                        levelManagerScript.timeCounterText.text = numberOfCollectedScore.ToString ();
                    }
                
                    numberOfKnockouts += 1;
                    if (missionName == "Knockout") {
                        levelManagerScript.timeCounterText.text = numberOfKnockouts.ToString ();
                    }
                } else {
                    anim.CrossFade ("DoubleHit");
                }
            }
        }

        /// <summary>
        /// Called by Invoke after energyTime to allow the next Hit.
        /// </summary>
        void AllEnergy () {
            canHit = true;
            animatorEnergy.speed = 1;
        }

        /// <summary>
        /// Respawns the rider: outside freeride it moves to the checkpoint before
        /// checkPointsScript.nextCheckpoint, or to startPosition if none has been passed, then
        /// hides the respawn screen, resumes control and restarts the loop sound.
        /// </summary>
        public void DontNeedsRestart () {
            fallAfterRestart = true;
            if (PlayerPrefs.GetInt("Freeride") != 1) {
                // Example: nextCheckpoint 3 respawns at checkpoint 2; nextCheckpoint 0 gives -1
                // and the start position.
                int lastCheckpoint = checkPointsScript.nextCheckpoint - 1;
                if (lastCheckpoint < 0) {
                    transform.position = startPosition.position;
                    transform.rotation = startPosition.rotation;
                } else {
                    Transform checkpoint = checkPointsScript.checkPoints [lastCheckpoint].transform;
                    transform.position = checkpoint.position;
                    transform.rotation = checkpoint.rotation;
                
                    checkPointsScript.FindNextTraceCheckpoint ();
                
                }
            }
            levelManagerScript.HideRespawnScreen ();
            needsRestart = false;
            loopAudio.Play ();
        
            // Clears fallAfterRestart after 2 seconds, giving the respawn drop time to land
            // without the landing-angle check.
            Invoke ("FallAfterRestartFalse", 2f);
        }

        void FallAfterRestartFalse () {
            fallAfterRestart = false;
        }

        /// <summary>
        /// True while any trick, hit or jump clip is playing; used to block new tricks and to keep
        /// turn animations from interrupting them.
        /// </summary>
        bool IsDoingTrick () {
            if (anim.IsPlaying ("360 flip") ||
                anim.IsPlaying ("Manual") ||
                anim.IsPlaying ("Backside 360") ||
                anim.IsPlaying ("Backside 5-0") ||
                anim.IsPlaying ("Backside 720") ||
                anim.IsPlaying ("Backside 1080") ||
                anim.IsPlaying ("Spin KickTrick") ||
                anim.IsPlaying ("Kickflip") ||
                anim.IsPlaying ("Trick3") ||
                anim.IsPlaying ("Judo Air") ||
                anim.IsPlaying ("DoubleHit") ||
                anim.IsPlaying ("RightHit") ||
                anim.IsPlaying ("LeftHit") ||
                anim.IsPlaying ("Jump")) {
                return true;
            }
                return false;
        }

        /// <summary>
        /// Knocks the rider down: plays the clip for the cause, stops control via needsRestart and
        /// shows the respawn screen, plays one of two fall sounds at random, stands the body
        /// upright keeping only its yaw, and zeroes speed.
        /// </summary>
        public void Fall (int fallCause) {
            //fall 0 -from front object
            if (fallCause == 0) {
                anim.Play ("Fall");
            } else if (fallCause == 1) {
                anim.Play ("FallBack");
                //fall 1- hit 
            } else if (fallCause == 2) {
                anim.Play ("FallForward");
                //fall 2- badjump
            }
            needsRestart = true;
            levelManagerScript.ShowRespawnScreen ();
            loopAudio.Stop ();
            // Random.value lies in 0 to 1, so each fall sound is picked about half the time.
            if (Random.value < 0.5) {
                trickAudio.PlayOneShot (fallSound);
            } else {
                trickAudio.PlayOneShot (fallAltSound);
            }
            transform.rotation = Quaternion.Euler (0, transform.rotation.eulerAngles.y, 0);
            curSpeed = 0;
        }

        /// <summary>
        /// Plays a jump or trick clip, then queues RunningStraight to follow it; skipped entirely
        /// while another trick is playing, and the ollie sound plays only when touching ground.
        /// </summary>
        void Ollie (string trickName) {
            print ("Ollie");
            if (IsDoingTrick()) {
                return;
            }
            print ("should play " + trickName);
            anim.CrossFade (trickName);
            anim.CrossFadeQueued ("RunningStraight");
            if (IsGrounded ()) {
                trickAudio.PlayOneShot (ollieSound);
            }
        }

        /// <summary>
        /// Short ray straight down in world space; the 0.1 margin tolerates small gaps over uneven
        /// ground.
        /// </summary>
        bool IsGrounded () {

            return Physics.Raycast (transform.position, -Vector3.up, distToGround + 0.1f);
        }

        /// <summary>
        /// Per-frame control, all skipped while needsRestart is true: touch handling for the trick
        /// menu, ground and obstacle checks, loop volume, speed changes, the landing check, turning
        /// and turn animations.
        /// </summary>
        void Update () {
            if (!needsRestart) {


                bool newGrounded = false;

                // Touch handling highlights the trick button under the finger; a touch only counts
                // as a trick press if it began on a TrickButton collider.
                foreach (Touch touch in Input.touches) {
                    if (touch.phase == TouchPhase.Began) {
                    
                        Trick1Light.SetActive (false);
                        Trick2Light.SetActive (false);
                        Trick3Light.SetActive (false);
                        Trick4Light.SetActive (false);
                        Trick5Light.SetActive (false);
                        Trick6Light.SetActive (false);
                    
                        // A zero-direction 2D raycast returns the collider under the touch point.
                        RaycastHit2D raycastHit = Physics2D.Raycast (touch.position, Vector2.zero);
                        if (raycastHit.collider != null) {
                            if (raycastHit.collider.gameObject.tag == "TrickButton") {
                                pressedTrickButton = true;
                                if (raycastHit.collider.gameObject.name == "1stTrickButton") {
                                    Trick1Light.SetActive (true);
                                }
                                else if (raycastHit.collider.gameObject.name == "2ndTrickButton") {
                                    Trick2Light.SetActive (true);
                                }
                                else if (raycastHit.collider.gameObject.name == "3rdTrickButton") {
                                    Trick3Light.SetActive (true);
                                }
                                else if (raycastHit.collider.gameObject.name == "4thTrickButton") {
                                    Trick4Light.SetActive (true);
                                }
                                else if (raycastHit.collider.gameObject.name == "5thTrickButton") {
                                    Trick5Light.SetActive (true);
                                }
                                else if (raycastHit.collider.gameObject.name == "6thTrickButton") {
                                    Trick6Light.SetActive (true);
                                }
                            }
                        }
                    }
                
                    // Dragging moves the highlight to whichever button is now under the finger.
                    if (touch.phase == TouchPhase.Moved) {
                        if (pressedTrickButton) {
                            Trick1Light.SetActive (false);
                            Trick2Light.SetActive (false);
                            Trick3Light.SetActive (false);
                            Trick4Light.SetActive (false);
                            Trick5Light.SetActive (false);
                            Trick6Light.SetActive (false);
                        
                            RaycastHit2D raycastHit = Physics2D.Raycast (touch.position, Vector2.zero);
                            if (raycastHit.collider != null) {
                                if (raycastHit.collider.gameObject.tag == "TrickButton") {
                                    if (raycastHit.collider.gameObject.name == "1stTrickButton") {
                                        Trick1Light.SetActive (true);
                                    }
                                    else if (raycastHit.collider.gameObject.name == "2ndTrickButton") {
                                        Trick2Light.SetActive (true);
                                    }
                                    else if (raycastHit.collider.gameObject.name == "3rdTrickButton") {
                                        Trick3Light.SetActive (true);
                                    }
                                    else if (raycastHit.collider.gameObject.name == "4thTrickButton") {
                                        Trick4Light.SetActive (true);
                                    }
                                    else if (raycastHit.collider.gameObject.name == "5thTrickButton") {
                                        Trick5Light.SetActive (true);
                                    }
                                    else if (raycastHit.collider.gameObject.name == "6thTrickButton") {
                                        Trick6Light.SetActive (true);
                                    }
                                }
                            }
                        }
                    }
                
                    // Releasing over a trick button performs that trick; releasing anywhere else
                    // closes the menu and resumes normal time.
                    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
                        if (pressedTrickButton) {
                            RaycastHit2D raycastHit = Physics2D.Raycast (touch.position, Vector2.zero);
                            if (raycastHit.collider != null) {
                                if (raycastHit.collider.gameObject.tag == "TrickButton") {
                                    performTrick (raycastHit.collider.gameObject.name);
                                }
                                else {
                                    tricksInAction = false;
                                    Time.timeScale = 1;
                                    SlowMoObj.SetActive (false);
                                    Trick1Btn.SetActive (false);
                                    Trick2Btn.SetActive (false);
                                    Trick3Btn.SetActive (false);
                                    Trick4Btn.SetActive (false);
                                    Trick5Btn.SetActive (false);
                                    Trick6Btn.SetActive (false);
                                }
                            }
                            else {
                                // With no collider under the finger, time resets only if the menu
                                // was opened in this area, but the buttons are hidden either way.
                                if (tricksInAction) {
                                    tricksInAction = false;
                                    Time.timeScale = 1;
                                }
                                SlowMoObj.SetActive (false);
                                Trick1Btn.SetActive (false);
                                Trick2Btn.SetActive (false);
                                Trick3Btn.SetActive (false);
                                Trick4Btn.SetActive (false);
                                Trick5Btn.SetActive (false);
                                Trick6Btn.SetActive (false);
                            }
                        }
                    }
                }
            
            
                RaycastHit hit;
                Vector3 downwardsDirection = transform.TransformDirection (Vector3.down);

                // A new landing is flagged only on the frame the rider goes from airborne to
                // grounded; leaving the ground clears any pending jump steps.
                if (IsGrounded()) {
                    if (!grounded) {
                        newGrounded = true;
                    }
                    grounded = true;
                
                
                    // Aligns the rider to the surface below along its own down axis: the goal
                    // keeps the forward direction with its component along the normal removed and
                    // uses the normal as up, reached by Slerp at deltaTime*20, about a third of
                    // the way per frame at 60 fps.
                    if (Physics.Raycast (transform.position, downwardsDirection, out hit, 3.0f)) {
                        Quaternion rotGoal = Quaternion.LookRotation (Vector3.Exclude (hit.normal, transform.forward), hit.normal);
                        transform.rotation = Quaternion.Slerp (transform.rotation, rotGoal, Time.deltaTime * 20.0f);
                    
                        Debug.DrawLine (transform.position, hit.point, Color.red);
                    }
                
                } else {
                    grounded = false;
                    jumpPressed = 0;
                }
                
                
                
                // The path counts as blocked only when the forward ray hits a non-trigger collider
                // within 0.5 units that isn't tagged Player or Bot; no hit leaves it clear.
                bool pathClear = true;
                RaycastHit forwardHit;
                Vector3 forwardDirection = transform.TransformDirection (Vector3.forward);
                if (Physics.Raycast (colliderRayCastStart.position, forwardDirection, out forwardHit)) {
                    Debug.DrawLine (colliderRayCastStart.position, forwardHit.point, Color.yellow);
                    if (forwardHit.distance < 0.5f && forwardHit.collider.gameObject.tag != "Player" && forwardHit.collider.gameObject.tag != "Bot" && !forwardHit.collider.isTrigger) {
                        pathClear = false;
                    }else{
                        pathClear = true;
                    }
                    
                }
            
                // Loop volume is silent in the air, full during RunningStraight and 0.75 during
                // other clips.
                if (!grounded) {
                    loopAudio.volume = 0;
                } else if (anim.IsPlaying ("RunningStraight")) {
                    loopAudio.volume = 1;
                }else{
                    loopAudio.volume = 0.75f;
                }
            
                float curForwardAxis = Input.GetAxis ("Vertical");
            
            
                if (useJoystick) {
                    curForwardAxis = joystickMovement.AxisVertical;
                }
            
            
                // Accelerates only on the ground with a clear path below maxSpeed; negative input
                // brakes toward zero from either side, and friction slows positive speed whenever
                // grounded.
                if (curForwardAxis > 0 && curSpeed < maxSpeed && grounded && pathClear) {
                    curSpeed += accelerationHorizontal * Time.deltaTime;
                } else if (curForwardAxis < 0 && curSpeed != 0) {
                    if (curSpeed > 0) {
                        curSpeed -= brakePower * Time.deltaTime;
                    } else {
                        curSpeed += brakePower * Time.deltaTime;
                    }
                }
                if (curSpeed > 0 && grounded) {
                    curSpeed -= horizontalFriction * Time.deltaTime;
                }
            
                // On landing, outside the 2-second respawn window, compares the facing with the
                // takeoff direction: within 30 degrees is a normal landing, within 30 of 180 is a
                // backward landing that flips yaw 180, otherwise speed drops to zero, Fall(2)
                // follows inside a SkatePark, and the rest of the frame is skipped.
                if (newGrounded&&!fallAfterRestart) {

                    float newAngleDifference = Vector3.Angle (currentForwardVector, transform.forward);
                    // Example: 170 degrees gives |170-180| = 10, under 30, so the rider is turned
                    // around; 90 degrees matches neither case.
                    if (Mathf.Abs (newAngleDifference) < 30) {
                        //forward
                    } else if (Mathf.Abs (newAngleDifference - 180) < 30) {
                        //backward
                        transform.eulerAngles = transform.eulerAngles + (180 * Vector3.up);
                    } else {
                        print ("not 180 or 360- bad landing");
                        curSpeed = 0;
                        
                        if(!dontCheckWrongterrain){
                            Fall(2);
                        }
                    
                        return;
                    }
                }

                float turn;
                if (grounded) {
                    // Refreshed only while grounded, so airborne frames keep the takeoff
                    // direction.
                    currentForwardVector = transform.forward;
                    turn = Input.GetAxis ("Horizontal") * rotationSpeed * Time.deltaTime;
                
                    if (useJoystick) {
                        turn = joystickMovement.AxisHoryzontal * rotationSpeed * Time.deltaTime;
                    }
                
                    // Turn and boost clips never cut into a playing trick; each queues
                    // RunningStraight to resume after it.
                    if (!IsDoingTrick()) {

                        if (useJoystick) {
                            // Joystick turn clips need more than half deflection; otherwise Boost
                            // plays while accelerating below maxSpeed minus 2.
                            if (joystickMovement.AxisHoryzontal > .5f) {
                                anim.Play ("TurnRight");
                                anim.CrossFadeQueued ("RunningStraight");
                            } else if (joystickMovement.AxisHoryzontal < -.5f) {
                                anim.Play ("TurnLeft");
                                anim.CrossFadeQueued ("RunningStraight");
                            }
                            else if (curForwardAxis > 0f && curSpeed < maxSpeed-2) {
                                anim.Play ("Boost");
                                anim.CrossFadeQueued ("RunningStraight");
                            }
                            else {
                                anim.Play ("RunningStraight");
                            }
                        } else {
                            if (Input.GetAxis ("Horizontal") > .0f) {
                                anim.Play ("TurnRight");
                                anim.CrossFadeQueued ("RunningStraight");
                            
                            } else if (Input.GetAxis ("Horizontal") < .0f) {
                                anim.Play ("TurnLeft");
                                anim.CrossFadeQueued ("RunningStraight");
                            
                            } else if (curForwardAxis > .0f && curSpeed < maxSpeed-2) {
                                anim.Play ("Boost");
                                anim.CrossFadeQueued ("RunningStraight");
                            } else {
                                anim.Play ("RunningStraight");
                            }
                        
                        }
                    }
                
                } else {
                    // In the air the keyboard axis is scaled by inAirRotateScale.
                    turn = Input.GetAxis ("Horizontal") * rotationSpeed * inAirRotateScale * Time.deltaTime;
                }

            
                transform.Rotate (0, turn, 0);
            
                Debug.DrawLine (transform.position, transform.position + currentForwardVector, Color.green);
            
            
            
                // A blocked path always stops the rider; above speed 100 it also knocks the rider
                // down.
                if (!pathClear && curSpeed > 0) {
                    if (curSpeed > 100) {
                        print ("forward ray detected collider - fall");
                        Fall (0);
                    }
                    curSpeed = 0;
                }
            
            

            
                yBefore = transform.position.y;
            }
        }

        /// <summary>
        /// Applies motion on the physics step: while grounded and active, velocity is set outright
        /// from curSpeed along currentForwardVector or replaced by jump velocity while jump steps
        /// remain, and gravity is added every step even while stopped.
        /// </summary>
        void FixedUpdate () {
            if (grounded && !needsRestart) {
            
            
                Vector3 currVel = rigidbody.velocity;
                Vector3 fwdMove = currentForwardVector * Time.deltaTime * curSpeed;
                if (jumpPressedBool) {
                    jumpPressedBool = false;
                    rigidbody.velocity = new Vector3 (currVel.x, CalculateJumpVerticalSpeed (), currVel.z);
                    Ollie ("Jump");
                } else if (onRampa) {
                    // On a ramp only the vertical part of the forward move is kept, zeroing
                    // horizontal velocity.
                    rigidbody.velocity = new Vector3 (0, fwdMove.y, 0);
                } else {
                    rigidbody.velocity = fwdMove;
                }
                // Each remaining jump step sets upward speed while keeping the pre-step horizontal
                // velocity, so the jump is reapplied for up to 3 steps until Update sees the rider
                // airborne.
                if (jumpPressed > 0) {
                    jumpPressed -= 1;
                    rigidbody.velocity = new Vector3 (currVel.x, CalculateJumpVerticalSpeed (), currVel.z);
                    Ollie ("Jump");
                }
                
                
            }
            // A force of mass times gravity gives a downward acceleration of gravity regardless of
            // mass.
            rigidbody.AddForce (new Vector3 (0, -gravity * rigidbody.mass, 0));
        }


        /// <summary>
        /// Requests a jump only when checkGround is true and the rider is grounded; the three steps
        /// are consumed in FixedUpdate.
        /// </summary>
        public void JumpAction (bool checkGround) {
            if (checkGround) {
                if (grounded) {
                    jumpPressed = 3;
                }	
            }
        
        }

        /// <summary>
        /// Launch speed from v = sqrt(2gh); with the defaults 2 and 10 that is sqrt(40), about
        /// 6.32, and on a trampoline the factor 3 gives sqrt(60), about 7.75.
        /// </summary>
        float CalculateJumpVerticalSpeed () {
            if (onTheTrampoline) {
                return Mathf.Sqrt (3.0f * jumpHeight * gravity);
            } else {
                return Mathf.Sqrt (2.0f * jumpHeight * gravity);
            }
        
        }

    
        /// <summary>
        /// Freezes time and opens the trick menu, showing more buttons the higher the opened coast
        /// level: six for level 5, five for 4, four for 3, two for 2, otherwise one, each with its
        /// label and points. Requires canPressTricks.
        /// </summary>
        public void TrickAction () {
            if (canPressTricks) {
                Time.timeScale = 0;
                SlowMoObj.SetActive (true);
                Trick1Light.SetActive (false);
                Trick2Light.SetActive (false);
                Trick3Light.SetActive (false);
                Trick4Light.SetActive (false);
                Trick5Light.SetActive (false);
                Trick6Light.SetActive (false);
                if (PlayerPrefs.GetString ("CoastLevel5") == "opened") {
                    Trick1Btn.SetActive (true);
                    Trick1Name.text = "Air Walk";
                    Trick1Points.text = "+ 300";
                    Trick2Btn.SetActive (true);
                    Trick2Name.text = "Backside 360";
                    Trick2Points.text = "+ 150";
                    Trick3Btn.SetActive (true);
                    Trick3Name.text = "Backside 720";
                    Trick3Points.text = "+ 200";
                    Trick4Btn.SetActive (true);
                    Trick4Name.text = "360 flip";
                    Trick4Points.text = "+ 200";
                    Trick5Btn.SetActive (true);
                    Trick5Name.text = "Backside 1080";
                    Trick5Points.text = "+ 250";
                    Trick6Btn.SetActive (true);
                    Trick6Name.text = "Spin KickTrick";
                    Trick6Points.text = "+ 300";
                }
                else if (PlayerPrefs.GetString ("CoastLevel4") == "opened") {
                    Trick1Btn.SetActive (true);
                    Trick1Name.text = "Melon Grab";
                    Trick1Points.text = "+ 250";
                    Trick2Btn.SetActive (true);
                    Trick2Name.text = "Backside 360";
                    Trick2Points.text = "+ 150";
                    Trick3Btn.SetActive (true);
                    Trick3Name.text = "Backside 720";
                    Trick3Points.text = "+ 200";
                    Trick4Btn.SetActive (true);
                    Trick4Name.text = "360 flip";
                    Trick4Points.text = "+ 200";
                    Trick5Btn.SetActive (true);
                    Trick5Name.text = "Backside 1080";
                    Trick5Points.text = "+ 250";
                }
                else if (PlayerPrefs.GetString ("CoastLevel3") == "opened") {
                    Trick1Btn.SetActive (true);
                    Trick1Name.text = "Kickflip";
                    Trick1Points.text = "+ 100";
                    Trick2Btn.SetActive (true);
                    Trick2Name.text = "Backside 360";
                    Trick2Points.text = "+ 150";
                    Trick3Btn.SetActive (true);
                    Trick3Name.text = "Backside 720";
                    Trick3Points.text = "+ 200";
                    Trick4Btn.SetActive (true);
                    Trick4Name.text = "360 flip";
                    Trick4Points.text = "+ 200";
                }
                else if (PlayerPrefs.GetString ("CoastLevel2") == "opened") {
                    Trick1Btn.SetActive (true);
                    Trick1Name.text = "Kickflip";
                    Trick1Points.text = "+ 100";
                    Trick2Btn.SetActive (true);
                    Trick2Name.text = "Backside 360";
                    Trick2Points.text = "+ 150";
                }
                else {
                
                    Trick1Btn.SetActive (true);
                    Trick1Name.text = "Kickflip";
                    Trick1Points.text = "+ 100";
                }
            }
        }

        /// <summary>
        /// Maps a button name to a clip and points by unlocked level, with a distinct first trick
        /// for levels 5 and 4 and the Kickflip set otherwise, then closes the menu and resumes
        /// time. Below speed 100 nothing more happens; otherwise, unless a trick is already
        /// playing, it plays the clip, reports and adds the points and updates the Arcade counter.
        /// </summary>
        public void performTrick (string trickName) {
            // Stays 0, and the name stays the button name, if it matches none of the six buttons.
            int trickPoints = 0;
            if (PlayerPrefs.GetString ("CoastLevel5") == "opened") {
                if (trickName == "1stTrickButton") {
                    trickName = "Judo Air";
                    trickPoints = 300;
                }
                else if (trickName == "2ndTrickButton") {
                    trickName = "Backside 360";
                    trickPoints = 150;
                }
                else if (trickName == "3rdTrickButton") {
                    trickName = "Backside 720";
                    trickPoints = 200;
                }
                else if (trickName == "4thTrickButton") {
                    trickName = "360 flip";
                    trickPoints = 200;
                }
                else if (trickName == "5thTrickButton") {
                    trickName = "Backside 1080";
                    trickPoints = 250;
                }
                else if (trickName == "6thTrickButton") {
                    trickName = "Spin KickTrick";
                    trickPoints = 300;
                }
            
            }
            else if (PlayerPrefs.GetString ("CoastLevel4") == "opened") {
                if (trickName == "1stTrickButton") {
                    trickName = "Trick3";
                    trickPoints = 250;
                }
                else if (trickName == "2ndTrickButton") {
                    trickName = "Backside 360";
                    trickPoints = 150;
                }
                else if (trickName == "3rdTrickButton") {
                    trickName = "Backside 720";
                    trickPoints = 200;
                }
                else if (trickName == "4thTrickButton") {
                    trickName = "360 flip";
                    trickPoints = 200;
                }
                else if (trickName == "5thTrickButton") {
                    trickName = "Backside 1080";
                    trickPoints = 250;
                }
                else if (trickName == "6thTrickButton") {
                    trickName = "Spin KickTrick";
                    trickPoints = 300;
                }
            }
            else {
            
                if (trickName == "1stTrickButton") {
                    trickName = "Kickflip";
                    trickPoints = 100;
                }
                else if (trickName == "2ndTrickButton") {
                    trickName = "Backside 360";
                    trickPoints = 150;
                }
                else if (trickName == "3rdTrickButton") {
                    trickName = "Backside 720";
                    trickPoints = 200;
                }
                else if (trickName == "4thTrickButton") {
                    trickName = "360 flip";
                    trickPoints = 200;
                }
                else if (trickName == "5thTrickButton") {
                    trickName = "Backside 1080";
                    trickPoints = 250;
                }
                else if (trickName == "6thTrickButton") {
                    trickName = "Spin KickTrick";
                    trickPoints = 300;
                }
            }
            print ("performTrick " + trickName);
            Time.timeScale = 1;
            SlowMoObj.SetActive (false);
            Trick1Btn.SetActive(false);
            Trick2Btn.SetActive(false);
            Trick3Btn.SetActive(false);
            Trick4Btn.SetActive(false);
            Trick5Btn.SetActive(false);
            Trick6Btn.SetActive(false);
            if (curSpeed < 100) {
                print ("too slow for trick");
            } else {
                JumpAction (false);
                if (IsDoingTrick()) {
                    return;
                }
                anim.CrossFade (trickName);
                anim.CrossFadeQueued ("RunningStraight");
                //show trick
            
                levelManagerScript.AddTrickScreen (false, trickPoints, trickName);
                numberOfCollectedScore += trickPoints;
                if (missionName == "Arcade") {
                    levelManagerScript.timeCounterText.text = numberOfCollectedScore.ToString ();
                }
                if (IsGrounded ()) {
                    trickAudio.PlayOneShot (ollieSound);
                }
            }
        }


        /// <summary>
        /// Trigger entry handles ramps, pickups (10 points or 1 crystal, with the object
        /// destroyed), trick areas, skate-park landing checks and death areas.
        /// </summary>
        void OnTriggerEnter (Collider other) {
            switch (other.tag) {
            case "Rampa":
                onRampa = true;
                break;
            
            case "CollectPoints":
                Destroy (other.gameObject);
                levelManagerScript.AddPoints (10);
                trickAudio.PlayOneShot (collectSound);
                break;
            
            case "CollectCrystals":
                Destroy (other.gameObject);
                levelManagerScript.AddCrystals (1);
                trickAudio.PlayOneShot (collectSound);
                break;
            case "TrickArea":
                print ("trigger enter trick");
                // The menu opens once per stay in the area and only after a touch has begun on a
                // trick button.
                if (!tricksInAction) {
                    if (pressedTrickButton) {
                        tricksInAction = true;
                        canPressTricks = true;
                        TrickAction ();
                    }
                }
                onTheTrampoline = true;
                break;
            case "SkatePark":
                dontCheckWrongterrain = false;
                break;
            case "DeathArea":
                // In freeride the rider is returned to its start position, since DontNeedsRestart
                // skips checkpoints there.
                if(PlayerPrefs.GetInt("Freeride")==1){
                    transform.position = freeRideStartPos;
                }
                DontNeedsRestart();
                break;
            }
        }

        /// <summary>
        /// Undoes the matching entry flags; leaving a ramp also takes the current facing as the
        /// movement direction.
        /// </summary>
        void OnTriggerExit (Collider other) {
            switch (other.tag) {
            case "Rampa":
                onRampa = false;
                currentForwardVector = transform.forward;
                break;
            case "TrickArea":
                print ("trigger exit trick");
                canPressTricks = false;
                tricksInAction = false;
                onTheTrampoline = false;
                break;
            case "SkatePark":
                dontCheckWrongterrain = true;
                break;
            }
        }

    }

}
