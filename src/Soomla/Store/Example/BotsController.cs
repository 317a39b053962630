/*
 * Drives an AI skater along an ordered list of checkpoint objects. Update runs each frame while no
 * restart is pending: it aligns the body to the ground, casts a ray ahead for obstacles, picks a
 * speed cap and a steering sign toward the next checkpoint, and plays matching animations.
 * FixedUpdate turns curSpeed and currentForwardVector into rigidbody velocity and adds manual
 * gravity. Triggers either advance the checkpoint or request a jump. Fall stops the bot and
 * schedules Respawn, which returns it to the last passed checkpoint and clears needsRestart, the
 * flag that gates both update loops.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store.Example
{
    public class BotsController : MonoBehaviour
    {
        public List<GameObject> BotCheckPoints;
        /// <summary>
        /// Index into BotCheckPoints of the checkpoint to reach next; a value one past the last
        /// entry means the bot has finished.
        /// </summary>
        public int nextCheckpoint;
        public float brakePower = 5f;
        public Transform nextCheckPointTransform;
        private bool canMove;
        /// <summary>
        /// Height at the end of the previous Update, compared on the next frame to tell whether the
        /// bot is dropping.
        /// </summary>
        public float yBefore;
        public float curSpeed;
        /// <summary>
        /// Per-frame speed cap, set in Update to absoluteMaxSpeed or a quarter of it.
        /// </summary>
        private float maxSpeed;
        public float absoluteMaxSpeed;
        public float horizontalFriction;
        public float accelerationHorizontal;
        public bool grounded;
        public float RotationSpeed = 90f;
        public float inAirRotateScale = 2f;
        /// <summary>
        /// Heading saved while grounded. FixedUpdate moves along it, so steering in the air doesn't
        /// change the path until landing.
        /// </summary>
        public Vector3 currentForwardVector;
        public float gravity = 10.0f;
        public float maxVelocityChange = 10.0f;
        public bool canJump = true;
        public float jumpHeight = 2.0f;
        private bool shouldJump = false;
        private float distToGround;
        public float rayDistance;
        public Transform colliderRayCastStart;
        public AudioClip skatingLoopSound;
        public AudioClip pedalSound;
        public AudioClip ollieSound;
        public AudioClip fallSound;
        public AudioClip fallAltSound;
        private AudioSource loopAudio;
        private AudioSource trickAudio;
        /// <summary>
        /// While true, Update does nothing and FixedUpdate skips both driving and the rise clamp,
        /// though gravity is still added.
        /// </summary>
        public bool needsRestart;
        public Animation anim;
        public LevelManager levelManager;
        private Vector3 initialPosition;
        private Quaternion initialRotation;
        /// <summary>
        /// Height at the last grounded physics step, used to cap how far a jump can climb.
        /// </summary>
        private float lastYPosition;
        public Transform playerTransform;
        public float FightProbability;
        public float coolDownFightTime;
        private bool canFight = true;

        /// <summary>
        /// Rotation is frozen so physics can't tip the bot over; Update sets its orientation
        /// instead. Built-in gravity is off because FixedUpdate adds its own force.
        /// </summary>
        private void Awake()
        {
            GetComponent<Rigidbody>().freezeRotation = true;
            GetComponent<Rigidbody>().useGravity = false;
        }

        // Use this for initialization
        private void Start()
        {
            initialPosition = transform.position;
            initialRotation = transform.rotation;
            needsRestart = true;
            var capsuleCol = GetComponent<Collider>() as CapsuleCollider;
            // Distance from the collider center to its bottom; IsGrounded casts this plus 0.1
            // units downward. The as-cast yields null unless the collider is a CapsuleCollider.
            distToGround = GetComponent<Collider>().bounds.extents.y - capsuleCol.center.y;
            anim.wrapMode = WrapMode.Default;
            // Trick and hit clips play at double speed, except Manual, 360 flip and Kickflip,
            // which play at normal speed.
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
            // The looping ride sound starts silent, and Update sets its volume from the grounded
            // state. A second source is added for one-shot trick and fall sounds so they don't cut
            // off the loop.
            loopAudio = gameObject.AddComponent<AudioSource>();
            loopAudio.playOnAwake = false;
            loopAudio.clip = skatingLoopSound;
            loopAudio.volume = 0;
            loopAudio.loop = true;
            loopAudio.Play();
            trickAudio = gameObject.AddComponent<AudioSource>();
            currentForwardVector = transform.forward;

            canMove = true;
            lastYPosition = transform.position.y;
        }

        /// <summary>
        /// Lists every clip that blocks Ollie and blocks the turn and boost animations in Update,
        /// including the hit clips and Jump.
        /// </summary>
        private bool IsDoingTrick()
        {
            return anim.IsPlaying("360 flip") ||
                   anim.IsPlaying("Manual") ||
                   anim.IsPlaying("Backside 360") ||
                   anim.IsPlaying("Backside 5-0") ||
                   anim.IsPlaying("Backside 720") ||
                   anim.IsPlaying("Backside 1080") ||
                   anim.IsPlaying("Spin KickTrick") ||
                   anim.IsPlaying("Kickflip") ||
                   anim.IsPlaying("Trick3") ||
                   anim.IsPlaying("Judo Air") ||
                   anim.IsPlaying("DoubleHit") ||
                   anim.IsPlaying("RightHit") ||
                   anim.IsPlaying("LeftHit") ||
                   anim.IsPlaying("Jump");
        }

        /// <summary>
        /// fallCause 0, 1 and 2 choose the Fall, FallBack and FallForward clips. Any other value
        /// plays no clip but still stops the bot and schedules the respawn.
        /// </summary>
        public void Fall(int fallCause)
        {
            if (fallCause == 0)
            {
                anim.Play("Fall");
            } else if (fallCause == 1)
            {
                anim.Play("FallBack");
            } else if (fallCause == 2)
            {
                anim.Play("FallForward");
            }

            needsRestart = true;
            // Respawn runs one second later; until then needsRestart keeps Update from steering or
            // driving.
            Invoke("Respawn", 1f);
            loopAudio.Stop();
            if (Random.value < 0.5)
            {
                trickAudio.PlayOneShot(fallSound);
            } else
            {
                trickAudio.PlayOneShot(fallAltSound);
            }
            curSpeed = 0f;
            // Keeps only yaw, clearing the pitch and roll taken from terrain alignment.
            transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
        }

        private void Respawn()
        {
            // Returns the bot to the last checkpoint passed. For example, nextCheckpoint 0 gives
            // -1 and the start pose, while nextCheckpoint 3 gives checkpoint 2.
            var lastCheckpoint = nextCheckpoint - 1;

            if (lastCheckpoint < 0)
            {
                //PRESPAWN INITIAL POSITION
                transform.position = initialPosition;
                transform.rotation = initialRotation;
            } else
            {
                // Clamps to the last list entry, so index 5 with 4 checkpoints becomes 3. Only
                // position is restored on this path, so the bot keeps its current heading.
                if (lastCheckpoint > BotCheckPoints.Count - 1)
                {
                    lastCheckpoint = BotCheckPoints.Count - 1;
                }
                //Respawn Bot
                transform.position = BotCheckPoints[lastCheckpoint].transform.position;
            }
            needsRestart = false;
            loopAudio.Play();
        }

        private void Ollie()
        {
            if (IsDoingTrick())
            {
                return;
            }

            // Jump plays with a cross-fade, and RunningStraight is queued to follow once it ends.
            anim.CrossFade("Jump");
            anim.CrossFadeQueued("RunningStraight");

            // The ollie sound plays only when the ground ray hits; the animation plays either way.
            if (IsGrounded())
            {
                trickAudio.PlayOneShot(ollieSound);
            }
        }

        private bool IsGrounded()
        {
            // World-down ray from the center, slightly longer than the distance to the collider
            // bottom, so small gaps still count as ground.
            return Physics.Raycast(transform.position, -Vector3.up, distToGround + 0.1f);
        }


        #region collision Detect

        /// <summary>
        /// Called with the incremented nextCheckpoint. An index equal to the list count means the
        /// last checkpoint was passed: the finish count in LevelManager goes up by one and the bot
        /// object is destroyed. For example, with 5 checkpoints, passing index 4 gives 5 and
        /// finishes the bot.
        /// </summary>
        public void SwitchCheckpointNo(int checkpointNo)
        {
        
            if (checkpointNo == BotCheckPoints.Count)
            {
                levelManager.finishPlace += 1;

                Destroy(gameObject);
            
                return;
            }
            else if (checkpointNo > BotCheckPoints.Count)
            {
                // Larger indices are only logged and leave the target unchanged.
                print("Next checkpoint out of range...");
                return;
            }
        
            nextCheckPointTransform = BotCheckPoints[checkpointNo].transform;
        }


        private void OnTriggerEnter(Collider other)
        {
        
            // Only the current target advances the count, so checkpoints must be passed in order;
            // other checkpoint triggers are ignored.
            if (other.transform == nextCheckPointTransform)
            {
                nextCheckpoint++;
                SwitchCheckpointNo(nextCheckpoint);
            } else if (other.tag == "botJump")
            {
                // FixedUpdate consumes this flag on its next grounded step.
                shouldJump = true;
            }

        }
    
        #endregion
    
        // Update is called once per frame
        private void Update()
        {
        

            if (!needsRestart)
            {

                // Becomes true only on the frame the bot goes from airborne to grounded; it is
                // used below to fix a reversed landing.
                var newGrounded = false;

                RaycastHit orientationRayHit;
                var downwardsDirection = transform.TransformDirection(Vector3.down);
                if (IsGrounded())
                {
                
                    if (!grounded)
                    {
                        newGrounded = true;
                    }
                
                    grounded = true;

                    // Casts along the bot's own down axis, up to 3 units, to find the surface
                    // normal.
                    if (Physics.Raycast(transform.position, downwardsDirection, out orientationRayHit, 3))
                    {
                        // The target keeps the current forward direction but sets up to the
                        // surface normal.
                        var targetRot = Quaternion.LookRotation(Vector3.Exclude(orientationRayHit.normal, transform.forward), orientationRayHit.normal);

                        // DeltaAngle is signed, so only a pitch change of more than 45 degrees in
                        // one direction counts as a bad landing, and only while the bot is lower
                        // than on the last frame. For example, pitch 0 with a target of 50 while
                        // dropping gives a forward fall.
                        if (Mathf.DeltaAngle(transform.rotation.eulerAngles.x, targetRot.eulerAngles.x) > 45)
                        {
                            if (yBefore > transform.position.y)
                            {
                                print("fall because of falling on wrong terrain");
                                curSpeed = 0;
                                Fall(2);
                                return;
                            }
                        } else
                        {
                            // Blends at 20 times the frame time, so at 50 fps it closes about 40%
                            // of the gap per frame.
                            transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, Time.deltaTime * 20);
                        }
                    }



                } else
                {
                    grounded = false;
                }

                var pathClear = true;
                var facingNextCheckpoint = false;

                RaycastHit colliderRayHit;
                var forwardDirection = transform.TransformDirection(Vector3.forward);
                // Ray ahead from colliderRayCastStart with no length limit; the hit distance is
                // kept in rayDistance.
                if (Physics.Raycast(colliderRayCastStart.position, forwardDirection, out colliderRayHit))
                {
                    Debug.DrawLine(colliderRayCastStart.position, colliderRayHit.point, Color.yellow);
                    rayDistance = colliderRayHit.distance;

                    // The path is blocked only by a solid, non-trigger collider less than 0.5
                    // units ahead that is not tagged Player or Bot, so other skaters never stop
                    // the bot this way.
                    if (colliderRayHit.distance < 0.5 && colliderRayHit.collider.gameObject.tag != "Player" && colliderRayHit.collider.gameObject.tag != "Bot" && colliderRayHit.collider.isTrigger == false)
                    {
                        pathClear = false;
                    } else
                    {
                        pathClear = true;
                        // Seeing the next checkpoint straight ahead skips the steering and the
                        // slowdown below.
                        if (colliderRayHit.collider.gameObject.transform == nextCheckPointTransform)
                        {
                            facingNextCheckpoint = true;
                        }
                    }
                }

                // Silent in the air; on the ground the volume is full while running straight and
                // 0.75 for other animations.
                if (!grounded)
                {
                    loopAudio.volume = 0;
                } else
                {
                    if (anim.IsPlaying("RunningStraight"))
                    {
                        loopAudio.volume = 1;
                    } else
                    {
                        loopAudio.volume = 0.75f;
                    }
                }

                if (newGrounded)
                {
                    // On landing, a heading within 30 degrees of the pre-jump one is kept, and a
                    // heading within 30 degrees of the opposite is turned by 180 degrees. For
                    // example, an angle of 165 gives |165-180| = 15, so the bot is flipped.
                    var angle = Vector3.Angle(currentForwardVector, transform.forward);
                
                    if (Mathf.Abs(angle) < 30) //all is good
                    {
                    
                    } else if (Mathf.Abs(angle - 180) < 30) //just wrong direction
                    {
                        transform.eulerAngles = transform.eulerAngles + 180 * Vector3.up;
                    
                    }
                }


                var distToNextCheckpoint = Vector3.Distance(transform.position, nextCheckPointTransform.position);
                float throttle = 1;

                if (!facingNextCheckpoint)
                {

                    // Throttle is 0.2 inside 5 units, 0.5 inside 10 and 1 beyond; it stays
                    // positive in every case.
                    if (distToNextCheckpoint < 5)
                    {
                        throttle = 0.2f;
                    } else if (distToNextCheckpoint < 10)
                    {
                        throttle = 0.5f;
                    } else
                    {
                        throttle = 1f;
                    }
                }
            
                // More than 56 units from the player, the cap drops to a quarter, so 700 becomes
                // 175.
                if (Vector3.Distance(transform.position, playerTransform.position) > 56)
                {
                    maxSpeed = absoluteMaxSpeed / 4;
                } else
                {
                    maxSpeed = absoluteMaxSpeed;
                }


                // Acceleration needs ground, a clear path and speed under the cap. Friction then
                // subtracts while the bot is grounded and moving forward.
                if (throttle > 0 && curSpeed < maxSpeed && grounded && pathClear) //is accelerating
                {
                    curSpeed += accelerationHorizontal * Time.deltaTime;
                } else if (throttle < 0 && curSpeed != 0) //braking
                {
                    if (curSpeed > 0)
                        curSpeed -= brakePower * Time.deltaTime; else
                        curSpeed += brakePower * Time.deltaTime;
                }

                if (curSpeed > 0 && grounded)
                {
                    curSpeed -= horizontalFriction * Time.deltaTime;
                }

                float orientationInput;
                var hRawInput = 0f;
                if (!facingNextCheckpoint)
                {
                    // LookAt is applied and then undone just to read the yaw that would face the
                    // checkpoint, leaving the real rotation unchanged.
                    var thisRotation = transform.rotation;
                    transform.LookAt(nextCheckPointTransform.position);
                    var nextCheckPointRotation = transform.rotation;
                    transform.rotation = thisRotation;

                    // Yaw angles run from 0 to 360, so a difference of 180 or more means the short
                    // way crosses 0 and the sign flips. For example, with current 350 and target
                    // 10, the target is smaller but deltaY is 340, so hRawInput is +1 and the bot
                    // turns right through 0. Equal yaws leave the input at 0.
                    var deltaY = Mathf.Abs(nextCheckPointRotation.eulerAngles.y - transform.rotation.eulerAngles.y);
                    if (nextCheckPointRotation.eulerAngles.y > transform.rotation.eulerAngles.y)
                    {
                        if (deltaY < 180)
                        {
                            hRawInput = 1;
                        } else
                        {
                            hRawInput = -1;
                        }
                    } else if (nextCheckPointRotation.eulerAngles.y < transform.rotation.eulerAngles.y)
                    {
                        if (deltaY < 180)
                        {
                            hRawInput = -1;
                        } else
                        {
                            hRawInput = 1;
                        }
                    }




                }
            
            
                if (grounded)
                {
                    currentForwardVector = transform.forward;
                    // For example, RotationSpeed 90 at 0.02 s per frame turns 1.8 degrees; in the
                    // air with inAirRotateScale 2 it turns 3.6.
                    orientationInput = hRawInput * RotationSpeed * Time.deltaTime;

                    // Turn, boost and run animations are skipped while a trick or hit clip plays.
                    if (!IsDoingTrick())
                    {
                        if (hRawInput > 0)
                        {
                            anim.Play("TurnRight");
                            anim.CrossFadeQueued("RunningStraight");
                        } else if (hRawInput < 0)
                        {
                            anim.Play("TurnLeft");
                            anim.CrossFadeQueued("RunningStraight");
                        
                        
                        } else
                        {
                            // Boost plays while accelerating with the speed more than 2 below the
                            // cap.
                            if (throttle > 0 && curSpeed < maxSpeed - 2)
                            {
                                anim.Play("Boost");
                                anim.CrossFadeQueued("RunningStraight");
                            } else
                                anim.Play("RunningStraight");
                        }
                    }
                } else
                {
                    orientationInput = hRawInput * RotationSpeed * inAirRotateScale * Time.deltaTime;

                }

                transform.Rotate(0, orientationInput, 0);


                // When the path is blocked, the bot falls at speeds above 4 and just stops at
                // lower speeds.
                if (!pathClear && curSpeed > 0)
                {
                    if (curSpeed > 4)
                    {
                        print("forward ray detected collider - fall");
                        Fall(0);
                    }
                    curSpeed = 0;

                }


                // Stored last, so the next frame's bad-landing test compares against this frame's
                // height.
                yBefore = transform.position.y;
            }
        }

        private void FixedUpdate()
        {

            if (grounded && !needsRestart)
            {
                var velocity = GetComponent<Rigidbody>().velocity;
                // curSpeed is scaled by the fixed step, so velocity equals curSpeed * deltaTime;
                // for example, 700 at 0.02 gives 14 units per second. The vertical part of the
                // velocity is replaced too.
                var move = currentForwardVector * Time.deltaTime * curSpeed;

                // A pending jump keeps horizontal velocity and sets the upward speed. shouldJump
                // is cleared so that one trigger gives one jump.
                if (canJump && shouldJump)
                {
                    shouldJump = false;
                    GetComponent<Rigidbody>().velocity = new Vector3(velocity.x, CalculateJumpVerticalSpeed(), velocity.z);
                    Ollie();
                } else
                {
                    GetComponent<Rigidbody>().velocity = move;
                }

                lastYPosition = transform.position.y;

            } else
            {
                // In the air, once the bot has risen more than 3 units above its last grounded
                // height, vertical velocity is zeroed to cap the climb.
                if (transform.position.y - lastYPosition > 3)
                {
                    GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x, 0, GetComponent<Rigidbody>().velocity.z);
                }
            }




            // We apply gravity manually for more tuning control
            GetComponent<Rigidbody>().AddForce(new Vector3(0, -gravity * GetComponent<Rigidbody>().mass, 0));
        }

        private float CalculateJumpVerticalSpeed()
        {
            // Launch speed that reaches jumpHeight under the manual gravity, sqrt(2 * h * g). For
            // example, height 1 and gravity 10 give about 4.47.
            return Mathf.Sqrt(2 * jumpHeight * gravity);
        }

        public void Fight(Collider enemyCol, bool isBot, bool leftTrigger)
        {
            // Random.value * 100 spans 0 to 100, so FightProbability acts as a percent chance; a
            // value of 40 hits about 40% of the time. canFight blocks further hits until
            // CoolDownFight runs.
            if (canFight && Random.value * 100 <= FightProbability)
            {
                if (isBot)
                {
                    // isBot selects which controller type to fetch from the target, and the target
                    // is knocked down with fall cause 1.
                    enemyCol.GetComponent<BotsController>().Fall(1);
                } else
                {
                    enemyCol.GetComponent<RigidSkaterControl>().Fall(1);
                }
                canFight = false;

                if (leftTrigger)
                {
                    anim.CrossFade("LeftHit");
                } else
                {
                    anim.CrossFade("RightHit");
                }
                print("botHitSomeone");
                Invoke("CoolDownFight", coolDownFightTime);
            }
        }

        private void CoolDownFight()
        {
            canFight = true;
        }

    }
}
