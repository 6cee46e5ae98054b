using UnityEngine;

//! A shadow on the ground under an object.
[System.Serializable]
public class Shadow : MonoBehaviour
{
	public GameObject objectToFollow;

	private const float GroundHeight = 0.01f;

	public virtual void LateUpdate()
	{
		if (this.objectToFollow == null)
			return;
		Vector3 pos = this.objectToFollow.transform.position;
		pos.y = GroundHeight;
		this.transform.position = pos;
	}
}
