using UnityEngine;

//! Moves a camera for the menu (Normal), the match (Game), close-ups (Follow) and the end (Rotate),
//! and plays the referee's sounds.
[System.Serializable]
public class CameraScript : MonoBehaviour
{
	public GameObject target; //!< What the camera looks at (a player, the avatar).
	public float offset; //!< Moves the Follow view nearer (> 0) or farther (< 0).
	public float startRotation; //!< 1 - cameraRotation / 2: the smaller, the more the match view looks down.
	public AudioClip[] sounds; //!< 0 whistle (kickoff), 1 goal, 2 out.

	private const float GameHeight = 5; //!< Height of the match view.
	private const float PitchScale = 60; //!< Degrees of pitch per unit of (1 - startRotation).
	private const float FollowDistance = 8; //!< Distance of the close-up in front of the target.
	private const float FollowHeight = 1; //!< Height of the close-up above the target.
	private const float RotateSpeed = 10; //!< Degrees per (real) second around the target.

	private CameraMode mode;
	private Vector3 startPosition;
	private Quaternion startRotationQ;
	private float rotateAngle;

	public CameraScript()
	{
		this.offset = 0;
		this.startRotation = 0.925f;
		this.mode = CameraMode.Normal;
		this.startRotationQ = Quaternion.identity;
	}

	public virtual void Awake()
	{
		this.startPosition = this.transform.position;
		this.startRotationQ = this.transform.rotation;
	}

	public virtual void SetMode(CameraMode newMode)
	{
		this.mode = newMode;
		if (newMode == CameraMode.Normal)
		{
			Vector3 pos = this.startPosition;
			pos.z = this.transform.position.z;
			this.transform.position = pos;
			this.transform.rotation = this.startRotationQ;
		}
		else
		{
			if (newMode == CameraMode.Rotate)
				this.rotateAngle = 0;
			this.Apply(0);
		}
	}

	public virtual void LateUpdate()
	{
		float realDelta = Time.timeScale > 0 ? Time.deltaTime / Time.timeScale : 0;
		this.Apply(realDelta);
	}

	//! Places the camera for the current mode; dt turns the Rotate view.
	protected virtual void Apply(float dt)
	{
		if (this.mode == CameraMode.Normal || this.target == null)
			return;
		Vector3 t = this.target.transform.position;
		float roll = this.transform.eulerAngles.z; // the split screen rolls the cameras
		Vector3 start = this.startRotationQ.eulerAngles;
		Vector3 pos;
		switch (this.mode)
		{
			case CameraMode.Game:
				pos = new Vector3(t.x, GameHeight, this.GetDistance());
				this.transform.position = pos;
				this.transform.rotation = Quaternion.Euler(start.x + (1 - this.startRotation) * PitchScale, start.y, roll);
				break;
			case CameraMode.Follow:
				pos = new Vector3(t.x, t.y + FollowHeight, t.z - FollowDistance + this.offset);
				this.transform.position = pos;
				this.LookAt(t, roll);
				break;
			case CameraMode.Rotate:
				this.rotateAngle += RotateSpeed * dt;
				float radius = Mathf.Max(5, -this.GetDistance());
				float a = this.rotateAngle * Mathf.Deg2Rad;
				pos = new Vector3(t.x + Mathf.Sin(a) * radius, GameHeight, t.z - Mathf.Cos(a) * radius);
				this.transform.position = pos;
				this.LookAt(t, roll);
				break;
		}
	}

	protected virtual void LookAt(Vector3 point, float roll)
	{
		Vector3 dir = point - this.transform.position;
		if (dir.sqrMagnitude < 0.0001f)
			return;
		this.transform.rotation = Quaternion.LookRotation(dir) * Quaternion.Euler(0, 0, roll);
	}

	//! The match distance (z of the camera) from the settings.
	protected virtual float GetDistance()
	{
		if (GameSettings.settings == null)
			return -11;
		return GameSettings.settings.cameraDistance;
	}

	public virtual void PlaySound(int i)
	{
		if (GameSettings.settings == null || GameSettings.settings.volume != 1)
			return;
		AudioSource source = this.GetComponent<AudioSource>();
		if (source == null || this.sounds == null || i < 0 || i >= this.sounds.Length)
			return;
		source.clip = this.sounds[i];
		source.volume = 1;
		source.Play();
	}
}
