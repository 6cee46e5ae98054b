/*
 * Keeps the stun stars two units above target every frame, hidden from Awake on until Enable
 * switches the renderer on.
 */
using UnityEngine;

//! The stars over a stunned player's head.
[System.Serializable]
public class StunEffect : MonoBehaviour
{
	public Transform target;

	public virtual void Awake()
	{
		this.Disable();
	}

	public virtual void Enable()
	{
		this.GetComponent<Renderer>().enabled = true;
	}

	public virtual void Disable()
	{
		this.GetComponent<Renderer>().enabled = false;
	}

	public virtual void LateUpdate()
	{
		this.transform.position = this.target.position + Vector3.up * 2;
	}
}
