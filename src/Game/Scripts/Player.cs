/*
 * Drives one player character in a two-player ball game. Awake spawns the player's shadow and stun
 * effect, and StartGame finds the ball, spawns the avatar and, when a KI type is given, creates
 * the kiClass controller. Each Update writes this frame's input into state.inp, from touches or
 * from kiClass, depending on the avatar's animation. ComputeFrame then copies state into newState,
 * applies grounding, acceleration, jumping, world borders and the collisions with the other player
 * and the ball, and moves newState.pos. StartGame must run before Respawn or ComputeFrame, and
 * otherPlayer and otherPlayerScript must be set from outside before ComputeFrame.
 */
using UnityEngine;
using System;

[Serializable]
public class Player : MonoBehaviour
{
    public PlayerState state;
	public PlayerState newState;
    public readonly float PI = 3.1415925f;
	private readonly float PIfac; 
    
	/// <summary>
	/// Compared against 1 and 2: it picks the screen half in two-player mode and flips the
	/// ball-side test, and ID - 1 is stored as the ball's zero-based lastTouchedBy.
	/// </summary>
	private int ID; //player number

	private float shotStrength = 1;
	private float baseAcce = 70;
    public float baseSpeed = 5;
	private float maxSpeed = 30;
	private float jumpStrength = 15;

	public float jumpDecay;
	public float decay;
	public AudioClip[] kickSound;
	public AudioClip[] boingSound;

	[HideInInspector] 
	public bool isKI = false;

	/// <summary>
	/// Latched run direction of -1, 0 or +1. A touch may change the run input only when it agrees
	/// with this latch, the latch is 0, or the touch stayed on its side of the centre. An ended
	/// touch resets it to 0.
	/// </summary>
	private float direction; //for running

    private bool isGrounded;
    
	[HideInInspector]
	public float speedScale = 1;

	private GameObject ball;
	[HideInInspector]
	private Ball ballScript;

	private GameObject avatar;
	public GameObject avatarPrefab;
	[HideInInspector] 
	public PlayerAvatar avatarScript;
	
	//stunned particle
	public GameObject stunEffectPrefab;
	private GameObject stunEffect;
	private StunEffect stunEffectScript;

	//stunned player and effect
	[HideInInspector]
	public bool stunned;

	//other player
	[HideInInspector]
	public GameObject otherPlayer;
	[HideInInspector]
	public Player otherPlayerScript;
	public LayerMask  otherPlayerMask;

	//terrain
	public LayerMask  worldMask;
	public LayerMask  ballMask;

    public const int Human = 1;
    public const int NormalAI = 2;

    [NonSerialized]
    public static int ownID = 1; //if > 0, then this player represents the player with this ID

	private float timeSinceLastShot;

	public GameObject shadowPrefab;
	private GameObject shadow;

	private KIBaseClass kiClass;

	public Player()
	{
		// PI / 4.5 is about 0.698 radians, roughly 40 degrees. It is the upper bound of the random
		// launch angle in CheckBall.
		PIfac = PI / 4.5f;
	}
	
    public virtual void Awake()
    {
        isKI = false;
        // Created once per player. The shadow is destroyed in OnDestroy, and the stun effect is
        // destroyed in EndGame.
        shadow = Instantiate(shadowPrefab, Vector3.zero, Quaternion.identity);
        shadow.GetComponent<Shadow>().objectToFollow = gameObject;

        stunEffect = Instantiate(stunEffectPrefab, Vector3.zero, Quaternion.identity);
        stunEffectScript = stunEffect.GetComponent<StunEffect>();
        stunEffectScript.target = transform;
    }

	//sets the avatar of the player
	public virtual void StartGame(PlayerData d, int playerID, GameSettings settings, Type kiType)
	{

		// Needs an object tagged "ball". Respawn and ComputeFrame dereference ball and ballScript,
		// so they depend on this call having run.
		ball = GameObject.FindGameObjectWithTag("ball");
		ballScript = ball.GetComponent(typeof(Ball)) as Ball;

		avatar = Instantiate(avatarPrefab, transform.position, Quaternion.identity);
		avatarScript = avatar.GetComponent(("PlayerAvatar")) as PlayerAvatar;
		avatarScript.player = gameObject;

		avatarScript.ApplyPlayerData(d);
		ID = playerID;
		avatarScript.SetAnimation(AvatarAni.Play);

		isKI = kiType != null;
		if(isKI)
		{
            kiClass = (KIBaseClass)Activator.CreateInstance(kiType);
            // Using a KI controller also resets the static ownID to 1.
            ownID = 1;
        }
	}

	public virtual void EndGame()
	{
		Destroy(avatar.gameObject);
		Destroy(stunEffect.gameObject);
	}

	public virtual void ChangeKI(Type newKIType)
	{
		isKI = true;
        kiClass = (KIBaseClass)Activator.CreateInstance(newKIType);
	}

	public virtual void Respawn(GameObject s)
	{
		stunned = false;
		state.pos = s.transform.position;
		state.vel = Vector3.zero;
		state.inp = Vector3.zero;
		transform.position = state.pos;

		direction = 0;

		// The player turns to face the ball along the x axis.
		if(ball.transform.position.x < transform.position.x) transform.forward = Vector3.right;
		else transform.forward = Vector3.left;

		if(isKI) kiClass.RespawnKI();
	}

	public virtual Vector3 PlayerMovement()
	{
		//returns input vector for player i when using controller option
		Vector3 currentState = new Vector3();
		currentState.x = 0;
        
		float xTmp = 0;

		if(MainMenu.GetGameMode() != GameMode.TwoPlayer)
		{
			float runLine = GUITools.GetRunline(false);
			float jumpLine = GUITools.GetJumpline(false);
			float screenCenter = Screen.width * 0.5f;

			// Touches below the jumpLine fraction of the screen height steer by screen half.
			// Higher touches set y = 1 (jump) and steer only inside the outer runLine bands at the
			// left or right edge.
			foreach (Touch touch in Input.touches)
			{
				if (touch.phase != TouchPhase.Ended)
				{
					float lastXPos = touch.position.x - touch.deltaPosition.x;
					bool lastSameDirection = Mathf.Sign(lastXPos - screenCenter) == Mathf.Sign(touch.position.x - screenCenter);

					if (touch.position.y < Screen.height * jumpLine)
					{
						// The sign of (2x - width) separates the left half from the right half of
						// the screen.
						xTmp = Mathf.Sign((2 * touch.position.x - Screen.width) * GUITools.screenWidthInverse);

						if (xTmp == direction || direction == 0 || lastSameDirection)
						{
							currentState.x = xTmp;
							direction = xTmp;
						}
					}
					else
					{
						currentState.y = 1;
						if (touch.position.x < Screen.width *  runLine) xTmp = -1;
						if (touch.position.x > Screen.width - Screen.width *  runLine) xTmp = 1;

						if (xTmp == direction || direction == 0)
						{
							currentState.x = xTmp;
							direction = xTmp;
						}
					}
				}
				else direction = 0;
			}
		}
		else
		{
			//two player mode changes controls
			float runLine = GUITools.GetRunline(true);
			float jumpLine = GUITools.GetJumpline(true);
			float xCenter = Screen.width * 0.5f;
			float yCenter = Screen.height * 0.5f;

			foreach(Touch touch in Input.touches)
			{
				// Each player owns one half of the screen: ID 1 the left, ID 2 the right. Touches
				// on the other half are skipped before the Ended check, so they never reset this
				// player's direction.
				if ((ID == 2 && touch.position.x < xCenter) || (ID == 1 && touch.position.x > xCenter))
					{continue;}

				float lastYPos = touch.position.y - touch.deltaPosition.y;

				bool lastSameDirection = Mathf.Sign(lastYPos - yCenter) == Mathf.Sign(touch.position.y - yCenter);


				if (touch.phase != TouchPhase.Ended)
				{

					if(ID == 2)
					{
						// In this mode the axes are turned: the touch's y position picks the run
						// direction. ID 1 uses the inverted sign of that offset.
						if(touch.position.x > Screen.width - xCenter * jumpLine) 
						{
							xTmp = Mathf.Sign(touch.position.y - yCenter);
							if (xTmp == direction || direction == 0 || lastSameDirection)
							{
								currentState.x = xTmp;
								direction = xTmp;
							}
						}
						else
						{
							currentState.y = 1;
							if (touch.position.y <= Screen.height * runLine) xTmp = -1;
							if (touch.position.y >= Screen.height - Screen.height *  runLine) xTmp = 1;

							if (xTmp == direction || direction == 0)
							{
								currentState.x = xTmp;
								direction = xTmp;
							}
						}
					}
					else
					{
						if (touch.position.x < xCenter * jumpLine) 
						{
							xTmp = Mathf.Sign(touch.position.y - yCenter) * -1;
							if (xTmp == direction || direction == 0)
							{
                                currentState.x = xTmp;
                                direction = xTmp;
                            }
                        }
						else currentState.y = 1;
						if (touch.position.y <= Screen.height * runLine) xTmp = 1;
						if (touch.position.y >= Screen.height - Screen.height *  runLine) xTmp = -1;

						if (xTmp == direction || direction == 0)
						{
							currentState.x = xTmp;
							direction = xTmp;
						}
					}
				}
				else direction = 0;
			}
		}

		return currentState;
	}

	public virtual Vector3 KIMovement()
	{
		Vector3 result;
		// Outside GameState.Playing, a KI player gets no input. InitFrame runs before every
		// GetInput so the controller sees the current scene.
		if(ManagerBaseClass.manager.GetState() != GameState.Playing) result = Vector3.zero;
		else
		{
			kiClass.InitFrame(gameObject, this, ball, ballScript);
			result = kiClass.GetInput();
		}
		return result;
	}

	public virtual void Update()
	{
		if (ManagerBaseClass.manager.pause) return;
		if (avatarScript == null) return;

		AvatarAni tmpAni = avatarScript.GetAnimation();

		if(tmpAni == AvatarAni.Win)
		{
			stunEffectScript.Disable();
			// A win gives a jump input of 0.6. On the ground, ComputeFrame turns it into 15 * 0.6
			// = 9 upward speed, so the avatar keeps hopping.
			state.inp = new Vector3(0, 0.6f, 0);
			transform.forward = new Vector3(0, 0, 1);
		}
		else if(tmpAni == AvatarAni.Loose)
		{
			stunEffectScript.Disable();
			state.inp = new Vector3(0, 0, 0);
			transform.forward = new Vector3(0, 0, 1);
		}
		else if(tmpAni == AvatarAni.Play)
		{
			//read inp from ki or player
			if(isKI) state.inp = KIMovement();
			else state.inp = PlayerMovement();

			//stunned?
			if(stunned)
			{
				// A stunned player cannot run, but its jump input is kept.
				state.inp.x = 0;
				stunEffectScript.Enable();
			}
			else stunEffectScript.Disable();
		}
		else
		{
			stunEffectScript.Disable();
			state.inp = Vector3.zero;
			transform.forward = new Vector3(0, 0, 1);
		}
	}

	public virtual void ComputeFrame()
	{
		//1. copy state from last frame
		newState = state;

		//2. isGrounded?
		//gravitation should be handled after collision detection so the player has access to its own velocity before propagation
		//also removes y-velocity caused by running on slopes

		isGrounded = Physics.CheckSphere(state.pos - new Vector3(0, 0.65f, 0), 0.5f, worldMask);

		if(isGrounded && state.pos.y < 1.15f)
		{
			newState.pos.y = 1.15f;
		}
		// Landing ends the other player's stun.
		if(isGrounded) otherPlayerScript.stunned = false;

		float ballDir = ball.transform.position.x - transform.position.x;
		// After the flip, a positive ballDir means the ball is on the lower-x side for ID 1 and on
		// the higher-x side for ID 2. In that case any stun ends.
		if(ID == 1) ballDir *= -1;
		if(ballDir > 0) stunned = false;

		//3. apply movement
		float v = state.inp.x * maxSpeed * speedScale;
		// The velocity eases toward the target speed v, and the gain is divided by 1 + |vel|. With
		// inp 1, v = 30 and dt 0.01, the first step from rest gives 21. The next step gives only
		// 70 * 9 / 22 * 0.01 ≈ 0.29.
		newState.vel.x += baseAcce * (v - newState.vel.x) / (1 + Mathf.Abs(newState.vel.x)) * ManagerBaseClass.manager.deltaTime;

		//change heading
		if(state.inp.x != 0)
			transform.forward = new Vector3(Mathf.Sign(-newState.inp.x), 0, 0);

		// On the ground, the vertical speed is set, not added. Without jump input it becomes 0,
		// which also cancels drift from slopes. In the air it falls by jumpDecay per second.
		if(isGrounded) newState.vel.y = jumpStrength * state.inp.y;
		else newState.vel.y -= jumpDecay * ManagerBaseClass.manager.deltaTime;
		newState.vel.z = 0;

		//4. air control handled by ball collision

		newState.pos.z = 0;

		// At x = ±48, outward speed is cut. Outside Training mode the position is also clamped to
		// [-48, 48].
		if((newState.pos.x <= -48 && newState.vel.x < 0) || (newState.pos.x >= 48 && newState.vel.x > 0))
			newState.vel.x = 0;

		Vector3 futurePos = state.pos + new Vector3(newState.vel.x, 0, 0) * ManagerBaseClass.manager.deltaTime;

		// Any world overlap below height 10 stops horizontal motion.
		if(Physics.CheckCapsule(newState.pos - new Vector3(0, 0.5f, 0), newState.pos + new Vector3(0, 0.5f, 0), 0.55f, worldMask))
		{
			//apparently player was clipping a wall?
			if(newState.pos.y < 10)
				newState.vel.x = 0;
				
		}

		//KI
		if(MainMenu.GetInstance().gameMode != GameMode.Training)
		{
			//border
			if(newState.pos.x < -48) newState.pos.x = -48;
			if(newState.pos.x > 48) newState.pos.x = 48;
		}

		if(newState.vel.y > 0)
		{
			// While rising, a sphere half a unit above the predicted position is tested, and
			// hitting a ceiling cancels the upward speed.
			futurePos += new Vector3(0, Mathf.Max(0, newState.vel.y), 0) * ManagerBaseClass.manager.deltaTime;
			if(Physics.CheckSphere(futurePos + new Vector3(0, 0.5f, 0), 0.5f, worldMask))
				newState.vel.y = 0;
		}

		// CheckOtherPlayer may overwrite newState.vel, and CheckBall adds to it. Reversing the
		// order would discard the ball push.
		CheckOtherPlayer();
		CheckBall();

		newState.pos += newState.vel * ManagerBaseClass.manager.deltaTime;
	}

	public virtual void CheckOtherPlayer()
	{
		if(Physics.CheckCapsule(state.pos - new Vector3(0, 0.5f, 0), state.pos + new Vector3(0, 0.5f, 0), 0.6f, otherPlayerMask))
		{	
			//player collision resolution

			Vector3 normal = transform.position - otherPlayer.transform.position;
					
			//dont alter horizontal direction when landing on head
			if(Mathf.Abs(normal.y) < 1) normal.y = 0;
			else normal.y -= Mathf.Sign(normal.y);

			normal.Normalize();

			if(normal.y > 0.7f)
			{	
				//jump completely different when landing on head
				newState.vel = new Vector3(Mathf.Sign(normal.x), 1, 0).normalized * (0.4f * state.vel.magnitude + 5);
				PlaySound(boingSound, 0.4f);

				//stun other player
				float ballDir = ball.transform.position.x - otherPlayer.transform.position.x;
				if(ID == 1) ballDir *= -1;

				// The other player is stunned only when the ball is on the side where ballDir is
				// positive. Otherwise this player bounces 6 higher.
				otherPlayerScript.stunned = ballDir > 0;

				//jump higher when behind ball
				if(ballDir <= 0)
					newState.vel.y += 6;
			}
			else 
			{
				//set player's velo to dot product with normal -> reflects against normal
				newState.vel = normal * ( (state.vel.magnitude + otherPlayerScript.state.vel.magnitude) / 2 );

				float dot = Vector3.Dot(normal, state.vel - otherPlayerScript.state.vel);
				if(dot < 0)
					newState.vel = state.vel - normal * (dot - 1);
			}
		}
	}

	public virtual void CheckBall()
	{
		if(Physics.CheckCapsule(state.pos - new Vector3(0, 0.5f, 0), state.pos + new Vector3(0, 0.5f, 0), 0.6f, ballMask))
		{
			//ball collision resolution

			Vector3 normal = (transform.position - ball.transform.position);

			// The same height flattening as for players, with a threshold of 0.5.
			if(Mathf.Abs(normal.y) < 0.5f) normal.y = 0;
			else normal.y -= Mathf.Sign(normal.y) * 0.5f;

			normal.Normalize();
			
			//rotation
			float dot = Vector3.Dot(normal, ballScript.vel - state.vel);
			// dot > 0 means the ball moves toward the player relative to it. Ball and player are
			// then pushed apart by equal amounts of dot * 0.9 + baseSpeed.
			if(dot > 0)
			{
				ballScript.vel -= normal * (dot * 0.9f + baseSpeed);

				// A nearly flat hit on a ball with little vertical speed is relaunched at a random
				// angle between 0 and PIfac above horizontal. It keeps its x direction and its
				// speed scaled by shotStrength.
				if(Mathf.Abs(normal.y) < 0.2f && Mathf.Abs(ballScript.vel.y) < 0.6f)
				{
					float minSpread = 0;
					float spread = UnityEngine.Random.Range(minSpread, PIfac);
					ballScript.vel = new Vector3((Mathf.Sign(ballScript.vel.x) * Mathf.Cos(spread)), (Mathf.Sin(spread)), 0) * shotStrength * Mathf.Abs(ballScript.vel.magnitude);
				}

				newState.vel += normal * (dot * 0.9f + baseSpeed);

				PlaySound(kickSound, 1);

				//modify ball rotation
				ballScript.rotation += UnityEngine.Random.Range(-20,20);
			}

			// This runs on any contact, even when no push was applied.
			ballScript.lastTouchedBy = ID - 1;
			timeSinceLastShot = 0;
		}
	}

	public virtual void PlaySound(AudioClip[] sounds, float vol)
	{	
		// Sounds play only while the settings volume is exactly 1. The clip is chosen at random
		// from the array.
		if(GameSettings.settings.volume != 1) return;
		
		GetComponent<AudioSource>().clip = sounds[UnityEngine.Random.Range(0, sounds.Length)];
		GetComponent<AudioSource>().volume = vol;
		GetComponent<AudioSource>().Play();
	}

	public virtual Vector3 GetMovement() => state.vel;
	public virtual float GetVel() => state.vel.magnitude;
	public virtual bool GetGrounded() => isGrounded;

	public virtual void OnDestroy()
	{
		Destroy(shadow);
	}

	public virtual string StateToStr()
	{
		// The state is written as pos:vel:inp, joined with ':'.
		return Utils.VectorToStr(state.pos) + ":" + Utils.VectorToStr(state.vel) + ":" + Utils.VectorToStr(state.inp);
	}
	
	public virtual void StrToState(string s)
	{
		// Splits on ':' and reads the first three parts. It round-trips only if the vector text
		// itself contains no colon.
		string[] split = s.Split(new[]{":"[0]});

		state.pos = Utils.StrToVector(split[0]);
		state.vel = Utils.StrToVector(split[1]);
		state.inp = Utils.StrToVector(split[2]);

	}

	public virtual int GetID() => ID;
}
