using UnityEngine;

public class ParticleScript : MonoBehaviour {

	public GameObject target = null;
		// Update is called once per frame
	
	void Update ()
	{
		// set position to target
		this.transform.position = target.transform.position;
		Vector3 position = this.transform.position;
		position.y -= 0.7f;
		this.transform.position = position;
		// set forward direction to target
		Vector3 forward = this.transform.forward;
		forward.x = target.transform.forward.x * 1;
		this.transform.forward = forward;
	}
}
