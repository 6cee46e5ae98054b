/*
 * Stores a scale value and applies it to the object's transform.
 */
using UnityEngine;

[System.Serializable]
public class Goal : MonoBehaviour
{
	public float scale;

	public Goal()
	{
		this.scale = 1.0f;
	}

	public virtual void SetScale(float s)
	{
		this.scale = s;
		// Width is capped at 2: s = 3 gives (2, 3, 1).
		this.transform.localScale = new Vector3(Mathf.Min(s, 2), s, 1);
	}
}
