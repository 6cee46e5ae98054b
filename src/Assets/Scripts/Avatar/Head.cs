/*
 * Turns the avatar's head each frame based on the animation reported by the PlayerAvatar two
 * levels up the hierarchy. On a win the head faces straight ahead, during play it tilts down
 * toward the ball, and on a loss it nods and sways.
 */
using UnityEngine;

[System.Serializable]
public class Head : MonoBehaviour {

	private GameObject ball;
	public float heightFactor = 0.1f; 
	private PlayerAvatar avatarScript;
		
	public virtual void  Start (){
		ball = GameObject.FindGameObjectWithTag("ball");
		avatarScript = this.transform.parent.parent.gameObject.GetComponent("PlayerAvatar") as PlayerAvatar;
	}
		
	public virtual void  Update (){
		AvatarAni ani = avatarScript.GetAnimation();
		
		if (ani == AvatarAni.Win){
			transform.localRotation = Quaternion.identity;
		}else if(ani == AvatarAni.Play){
			Vector3 forw = transform.root.forward;
			
			if (Mathf.Sign(transform.root.position.x - ball.transform.position.x) == Mathf.Sign(forw.x)){
				float delta = Mathf.Max(Mathf.Abs(transform.root.position.y - ball.transform.position.y), 0f);
				// The tilt grows with the vertical gap: a gap of 4 with heightFactor 0.1 gives
				// forw.y = -0.4 before normalizing, and the clamp stops it at -1.
				forw.y = -Mathf.Clamp(delta * heightFactor, 0f, 1f);
				forw.Normalize();
			}
			transform.forward = forw;
		}else if(ani == AvatarAni.Loose){
			float aniTime = avatarScript.GetAnimationTime();
			transform.localRotation = 
				Quaternion.AngleAxis((transform.parent.position.y - 1.1f) * Mathf.Min(aniTime*20, 20f), Vector3.right) * 
				Quaternion.AngleAxis(Mathf.Sin(aniTime*10) * 20, Vector3.up);
		}
	}
}
