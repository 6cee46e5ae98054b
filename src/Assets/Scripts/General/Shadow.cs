using UnityEngine;

//! A shadow on the ground under an object.
[System.Serializable]
public class Shadow : MonoBehaviour
{
	public GameObject objectToFollow;

	public virtual void LateUpdate()
	{
		Vector3 pos = this.objectToFollow.transform.position;
		pos.y = 0.01f;
		this.transform.position = pos;
	}
}
