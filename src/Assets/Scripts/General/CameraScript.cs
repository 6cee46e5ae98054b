using UnityEngine;

//! Moves a camera for the menu (Normal), the match (Game), close-ups (Follow) and the end (Rotate),
//! and plays the referee's sounds.
[System.Serializable]
public class CameraScript : MonoBehaviour
{
	public GameObject target;
	public float offset; //!< Moves the Follow view nearer (> 0) or farther (< 0).
	public float startRotation; //!< 1 - cameraRotation / 2: the smaller, the more the match view looks down.
	public AudioClip[] sounds; //!< 0 whistle (kickoff), 1 goal, 2 out.

	private CameraMode mode;
	private Vector3 startPosition;
	private Quaternion startRotationQ;
	private float rotateAngle;

	public virtual void Awake()
	{
		this.startPosition = this.transform.position;
		this.startRotationQ = this.transform.rotation;
	}

	public virtual void SetMode(CameraMode newMode)
	{
		this.mode = newMode;
		this.rotateAngle = 0;
		if (newMode == CameraMode.Normal)
		{
			Vector3 pos = this.startPosition;
			pos.z = this.transform.position.z;
			this.transform.position = pos;
			this.transform.rotation = this.startRotationQ;
		}
	}

	public virtual void LateUpdate()
	{
		if (this.mode == CameraMode.Normal)
			return;
		Vector3 t = this.target.transform.position;
		float distance = GameSettings.settings.cameraDistance;
		float roll = this.transform.eulerAngles.z; // the split screen rolls the cameras
		if (this.mode == CameraMode.Game)
		{
			Vector3 start = this.startRotationQ.eulerAngles;
			this.transform.position = new Vector3(t.x, 5, distance);
			this.transform.rotation = Quaternion.Euler(start.x + (1 - this.startRotation) * 60, start.y, roll);
			return;
		}
		if (this.mode == CameraMode.Follow)
			this.transform.position = new Vector3(t.x, t.y + 1, t.z - 8 + this.offset);
		else
		{
			this.rotateAngle += 10 * Mathf.Deg2Rad * Time.deltaTime / Time.timeScale; // 10 degrees per real second
			this.transform.position = new Vector3(t.x - Mathf.Sin(this.rotateAngle) * distance, 5, t.z + Mathf.Cos(this.rotateAngle) * distance);
		}
		this.transform.rotation = Quaternion.LookRotation(t - this.transform.position) * Quaternion.Euler(0, 0, roll);
	}

	public virtual void PlaySound(int i)
	{
		if (GameSettings.settings.volume != 1)
			return;
		this.GetComponent<AudioSource>().clip = this.sounds[i];
		this.GetComponent<AudioSource>().Play();
	}
}
