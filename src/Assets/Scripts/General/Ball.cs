using UnityEngine;

//! The ball: flies under gravity, bounces on the ground, the crossbars and the field ends,
//! and tells the manager about goals, outs and (endless mode) hits of the target.
[System.Serializable]
public class Ball : MonoBehaviour
{
	public Vector3 vel;
	public float rotation; //!< Spin about z in degrees per second.
	public int lastTouchedBy;

	private const float GoalLine = 48; //!< |x| of the goal lines.
	private const float BarHeight = 5; //!< Height of a crossbar at Goal.scale 1.
	private const float BarHalfThickness = 0.15f;
	private const float Bounce = 0.6f; //!< Part of the speed kept across a surface when bouncing.

	private Goal[] goals = new Goal[2]; //!< 0 the left goal (player 0's), 1 the right one.

	public virtual void Awake()
	{
		foreach (GameObject g in GameObject.FindGameObjectsWithTag("latte"))
			this.goals[g.transform.position.x < 0 ? 0 : 1] = g.GetComponent<Goal>();
	}

	public virtual void Respawn(GameObject spawn)
	{
		this.transform.position = spawn.transform.position;
		this.vel = Vector3.zero;
		this.rotation = 0;
	}

	public virtual void FixedUpdate()
	{
		ManagerBaseClass m = ManagerBaseClass.manager;
		GameState s = m.GetState();
		if (m.pause || s == GameState.Menu || s == GameState.Kickoff || s == GameState.GoalKick)
			return;

		float dt = Time.deltaTime;
		float r = this.GetComponent<SphereCollider>().radius;

		this.vel.y -= 20 * dt;
		if (this.vel.magnitude > 50)
			this.vel = this.vel.normalized * 50;
		Vector3 pos = this.transform.position + this.vel * dt;

		// ground (top at y = 0)
		bool grounded = pos.y - r <= 0;
		if (grounded)
		{
			pos.y = r;
			this.Land(dt);
		}
		grounded |= this.CollideGoal(ref pos, r, 0, dt);
		grounded |= this.CollideGoal(ref pos, r, 1, dt);
		this.transform.position = pos;

		// spin: rolls on the ground, decays in the air
		if (grounded && this.vel.y == 0)
			this.rotation = -this.vel.x / r * Mathf.Rad2Deg;
		else
			this.rotation /= 1 + 0.5f * dt;
		this.transform.rotation = Quaternion.AngleAxis(this.rotation * dt, Vector3.forward) * this.transform.rotation;

		if (s != GameState.Playing)
			return;
		if (Mathf.Abs(pos.x) > GoalLine)
		{
			int side = pos.x < 0 ? 0 : 1; // the player whose goal line it crossed
			if (pos.y < BarHeight * this.goals[side].scale)
				m.SetState(GameState.Goal, 1 - side);
			else
				m.SetState(GameState.Out, side);
		}
		else if (MainMenu.GetGameMode() == GameMode.Endless)
		{
			GameObject target = GameObject.FindGameObjectWithTag("Target");
			if (Vector3.Distance(pos, target.transform.position) < r + target.GetComponent<SphereCollider>().radius)
				m.AddPoint();
		}
	}

	//! Bounces on a surface below the ball (ground, top of a crossbar): slow bounces stop, the ball rolls with friction.
	protected virtual void Land(float dt)
	{
		if (this.vel.y < 0)
		{
			this.vel.y = -this.vel.y * Bounce;
			if (this.vel.y < 1)
				this.vel.y = 0;
		}
		this.vel.x /= 1 + 0.8f * dt;
	}

	//! The crossbar (from the goal line to the goal's depth) and the wall behind the goal of one side (0 left, 1 right).
	//! True when the ball lies on the crossbar.
	protected virtual bool CollideGoal(ref Vector3 pos, float r, int side, float dt)
	{
		float sign = side == 0 ? -1 : 1;
		float height = BarHeight * this.goals[side].scale;
		float depth = 4 * Mathf.Min(this.goals[side].scale, 2);
		float x = pos.x * sign; // distance along this side
		bool onBar = false;

		if (x >= GoalLine && x <= GoalLine + depth && Mathf.Abs(pos.y - height) < r + BarHalfThickness)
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
					this.vel.y = -this.vel.y * Bounce;
			}
		}

		// back of the goal (the net takes most of the speed) / end of the field above it
		if (x + r > GoalLine + depth)
		{
			pos.x = (GoalLine + depth - r) * sign;
			if (this.vel.x * sign > 0)
				this.vel.x *= -(pos.y < height ? 0.2f : Bounce);
		}
		return onBar;
	}
}
