/*
 * Idle controller: returns no input, skips per-frame updates and keeps only the base respawn
 * reset.
 */
using UnityEngine;

[System.Serializable]
public class TrainKI : KIBaseClass {
	
	public override Vector3 GetInput(){
		return Vector3.zero;
	}

	public override void RespawnKI(){
		base.RespawnKI();
	}

    public override void InitFrame(GameObject player, Player playerScript, GameObject ball, Ball ballScript){
    }
}
