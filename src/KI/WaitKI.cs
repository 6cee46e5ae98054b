/*
 * Holds NormalKI back for five scaled seconds after each respawn. Until then it returns zero input
 * and does not call the base logic, so the base timers do not run.
 */
using UnityEngine;

[System.Serializable]
public class WaitKI : NormalKI {
	private float waitTimer;
	
	public override Vector3 GetInput(){
		Vector3 input = Vector3.zero;
		
		waitTimer += Time.deltaTime;
		
		if (waitTimer >= 5) {
			return base.GetInput();
		} else {
			return input;
		}
	}
	
	public override void RespawnKI(){
		base.RespawnKI();
		waitTimer = 0;
	}

    public override void InitFrame(GameObject player, Player playerScript, GameObject ball, Ball ballScript){
        base.InitFrame(player, playerScript, ball, ballScript);
    }
}
