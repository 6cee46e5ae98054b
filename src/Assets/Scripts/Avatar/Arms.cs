using UnityEngine;

/*! Controls the arms rotation.*/
[System.Serializable]
public class Arms : MonoBehaviour {
	
	// Members
	private Player parentScript; //!< The Player script.
	private PlayerAvatar avatarScript; //!< The PlayerAvatar script.

	// Use this for initialization
	public virtual void Start() {
		parentScript = transform.parent.gameObject.GetComponent("Player") as Player;
		avatarScript = transform.parent.gameObject.GetComponent("PlayerAvatar") as PlayerAvatar;
	}
	
	// Update is called once per frame
	public virtual void Update() {
		AvatarAni animation = avatarScript.GetAnimation();
		
		//Set the rotation according to the animation.
		switch(animation) {
			case AvatarAni.Win:
				transform.localRotation = Quaternion.AngleAxis((transform.parent.position.y-1.1f)*70, Vector3.right);
				break;
				
			case AvatarAni.Play:
				transform.localRotation = Quaternion.AngleAxis(Mathf.Sin(transform.parent.position.x)*20, Vector3.up);
				break;
			
			default:
				transform.localRotation = Quaternion.identity;
				break;
		}
	}
}
