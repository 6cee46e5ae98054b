using UnityEngine;

//! The stars over a stunned player's head.
[System.Serializable]
public class StunEffect : MonoBehaviour
{
	public Transform target; //!< The player.

	private const float HeadHeight = 2;

	public virtual void Awake()
	{
		this.Disable();
	}

	public virtual void Enable()
	{
		this.SetVisible(true);
		this.Follow();
	}

	public virtual void Disable()
	{
		this.SetVisible(false);
	}

	public virtual void LateUpdate()
	{
		this.Follow();
	}

	protected virtual void Follow()
	{
		if (this.target == null)
			return;
		this.transform.position = this.target.position + Vector3.up * HeadHeight;
	}

	protected virtual void SetVisible(bool visible)
	{
		foreach (Component c in this.GetComponentsInChildren(typeof(Renderer)))
			(c as Renderer).enabled = visible;
	}
}
