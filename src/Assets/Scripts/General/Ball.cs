using UnityEngine;

//! The ball: flies under gravity, bounces on the ground, the crossbars and the field ends,
//! and tells the manager about goals, outs and (endless mode) hits of the target.
[System.Serializable]
public class Ball : MonoBehaviour
{
	public Vector3 vel; //!< Velocity (the players' CheckBall changes it).
	public float rotation; //!< Spin about z in degrees per second.
	public int lastTouchedBy; //!< Index (0/1) of the player who touched the ball last.

	public float gravity; //!< Downward acceleration.
	public float bounce; //!< Part of the speed kept across a surface when bouncing.
	public float friction; //!< Slowing of the horizontal speed while on the ground (per second).

	private const float GoalLine = 48; //!< |x| of the goal lines.
	private const float BarHeight = 5; //!< Height of a crossbar at Goal.scale 1.
	private const float GoalDepth = 4; //!< Depth of a goal at Goal.scale 1 (up to scale 2).
	private const float BarHalfThickness = 0.15f;
	private const float NetBounce = 0.2f; //!< Part of the speed kept when the ball hits the back of a goal.
	private const float MinBounce = 1; //!< Slower bounces from the ground stop: the ball rolls.
	private const float MaxSpeed = 50;
	private const float SpinDecay = 0.5f; //!< Decay of the spin in the air (per second).

	private GameObject leftGoal;
	private GameObject rightGoal;
	private Goal leftGoalScript;
	private Goal rightGoalScript;

	public Ball()
	{
		this.vel = Vector3.zero;
		this.rotation = 0;
		this.lastTouchedBy = 0;
		this.gravity = 20;
		this.bounce = 0.6f;
		this.friction = 0.8f;
	}

	public virtual void Respawn(GameObject spawn)
	{
		this.transform.position = spawn.transform.position;
		this.vel = Vector3.zero;
		this.rotation = 0;
	}

	//! The ball's radius, from its SphereCollider.
	protected virtual float GetRadius()
	{
		SphereCollider sphere = this.GetComponent<SphereCollider>();
		if (sphere == null)
			return 0.5f;
		Vector3 s = this.transform.lossyScale;
		return sphere.radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
	}

	public virtual void FixedUpdate()
	{
		ManagerBaseClass m = ManagerBaseClass.manager;
		if (m == null || m.pause)
			return;
		GameState s = m.GetState();
		if (s != GameState.Playing && s != GameState.Goal && s != GameState.Out && s != GameState.End)
			return;

		float dt = Time.deltaTime;
		float r = this.GetRadius();
		this.FindGoals();

		// flight
		this.vel.y -= this.gravity * dt;
		if (this.vel.magnitude > MaxSpeed)
			this.vel = this.vel.normalized * MaxSpeed;
		Vector3 pos = this.transform.position + this.vel * dt;

		// ground (top at y = 0)
		bool grounded = false;
		if (pos.y - r <= 0)
		{
			pos.y = r;
			grounded = true;
			this.Land(dt);
		}

		// crossbars and field ends, per side
		grounded |= this.CollideGoal(ref pos, r, -1, this.GetScale(this.leftGoalScript), dt);
		grounded |= this.CollideGoal(ref pos, r, 1, this.GetScale(this.rightGoalScript), dt);

		this.transform.position = pos;

		// spin: rolls on the ground, decays in the air
		if (grounded && this.vel.y == 0)
			this.rotation = -this.vel.x / r * Mathf.Rad2Deg;
		else
			this.rotation /= 1 + SpinDecay * dt;
		this.transform.rotation = Quaternion.AngleAxis(this.rotation * dt, Vector3.forward) * this.transform.rotation;

		if (s == GameState.Playing)
			this.Decide(m, pos, r);
	}

	//! Goal, out or target hit (only while playing).
	protected virtual void Decide(ManagerBaseClass m, Vector3 pos, float r)
	{
		if (pos.x < -GoalLine)
		{
			// player 0's goal: a goal here is player 1's
			if (pos.y < BarHeight * this.GetScale(this.leftGoalScript))
				m.SetState(GameState.Goal, 1);
			else
				m.SetState(GameState.Out, 0);
			return;
		}
		if (pos.x > GoalLine)
		{
			if (pos.y < BarHeight * this.GetScale(this.rightGoalScript))
				m.SetState(GameState.Goal, 0);
			else
				m.SetState(GameState.Out, 1);
			return;
		}
		if (MainMenu.GetInstance() != null && MainMenu.GetGameMode() == GameMode.Endless)
		{
			GameObject target = GameObject.FindGameObjectWithTag("Target");
			if (target == null)
				return;
			float targetRadius = 0;
			Vector3 centre = target.transform.position;
			SphereCollider sphere = target.GetComponent<SphereCollider>();
			if (sphere != null)
			{
				Vector3 ts = target.transform.lossyScale;
				targetRadius = sphere.radius * Mathf.Max(Mathf.Abs(ts.x), Mathf.Max(Mathf.Abs(ts.y), Mathf.Abs(ts.z)));
				centre += sphere.center;
			}
			if (Vector3.Distance(pos, centre) < r + targetRadius)
				m.AddPoint();
		}
	}

	//! Bounces on a surface below the ball (ground, top of a crossbar): slow bounces stop, the ball rolls with friction.
	protected virtual void Land(float dt)
	{
		if (this.vel.y < 0)
		{
			this.vel.y = -this.vel.y * this.bounce;
			if (this.vel.y < MinBounce)
				this.vel.y = 0;
		}
		this.vel.x /= 1 + this.friction * dt;
	}

	//! The crossbar (from the goal line to the goal's depth at height 5*scale) and the wall behind the goal of one side (-1 left, 1 right).
	//! True when the ball lies on the crossbar.
	protected virtual bool CollideGoal(ref Vector3 pos, float r, float side, float scale, float dt)
	{
		bool onBar = false;
		float height = BarHeight * scale;
		float depth = GoalDepth * Mathf.Min(scale, 2);
		float x = pos.x * side; // distance along this side
		float vx = this.vel.x * side;

		// crossbar
		if (x >= GoalLine && x <= GoalLine + depth && pos.y - r < height + BarHalfThickness && pos.y + r > height - BarHalfThickness)
		{
			if (pos.y >= height)
			{
				pos.y = height + BarHalfThickness + r;
				onBar = true;
				this.Land(dt);
			}
			else
			{
				pos.y = height - BarHalfThickness - r;
				if (this.vel.y > 0)
					this.vel.y = -this.vel.y * this.bounce;
			}
		}

		// back of the goal (the net takes most of the speed) / end of the field above it
		if (x + r > GoalLine + depth)
		{
			x = GoalLine + depth - r;
			if (vx > 0)
				vx = -vx * (pos.y < height ? NetBounce : this.bounce);
			pos.x = x * side;
			this.vel.x = vx * side;
		}
		return onBar;
	}

	protected virtual float GetScale(Goal goal)
	{
		if (goal == null)
			return 1;
		return goal.scale;
	}

	//! Finds the two goals (tag "latte") and which of them is on the left.
	protected virtual void FindGoals()
	{
		if (this.leftGoal != null && this.rightGoal != null)
			return;
		GameObject[] goals = GameObject.FindGameObjectsWithTag("latte");
		foreach (GameObject g in goals)
		{
			Goal goal = g.GetComponent<Goal>();
			if (goal == null)
				continue;
			if (g.transform.position.x < 0)
			{
				this.leftGoal = g;
				this.leftGoalScript = goal;
			}
			else
			{
				this.rightGoal = g;
				this.rightGoalScript = goal;
			}
		}
	}
}
