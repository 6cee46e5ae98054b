/*
 * Defensive controller that runs in negative x until spieler_x drops below -10, then stays in
 * strategy 2. Strategy 2 steps toward or away from the ball and jumps under fixed distance rules.
 * For player 2, input.x is flipped to match the x values the base class mirrors.
 */
using UnityEngine;

[System.Serializable]
public class DefKI : KIBaseClass {
	
	public override Vector3 GetInput(){
		Vector3 input = Vector3.zero;
		
				switch(strategy){
				case 1 :
						
						input.x = -1; //run back
						//if in python arena switch to 2
						if (spieler_x < -10) strategy = 2;
						break;
            
				case 2 :
						if ((spieler_x <= (ball_x )) && ((Mathf.Abs(spieler_y - ball_y)) <= 1)) {
						
						} else {
			
						if ((spieler_x < ball_x - 5) && spieler_x < -10) input.x = 1;
            
						// Once waitForIt is set to 1, it counts down in unscaled seconds, and none
						// of these rules run until it goes negative again.
						if (waitForIt < 0) {
							if (spieler_x < (ball_x - 2)) waitForIt = 1;
							if (spieler_x > (ball_x + 1.3f)) input.x = -1;
				
							if ((spieler_x > ball_x - 1.7f - Mathf.Abs(spieler_y - ball_y)) && (spieler_x < ball_x)) {
								input.x = -1;
							}
							if ((spieler_x > ball_x) && !((spieler_y >= ball_y - 1) && (spieler_y <= ball_y + 0.2f))) {
								input.x = -1;
							}
							if ((spieler_x > ball_x + 2.5f) && (spieler_x < ball_x + 4) && (ball_y < spieler_y + 0.5f)){
								input.y = 1;
							}
		
							if ((spieler_x > gegner_x + 1) && (gegner_x > ball_x + 4)) input.y = 1;
			
						} else {
							waitForIt -= Time.deltaTime / Time.timeScale;
						}
						}
						break;
				}	
            
		if (playerID == 2) {
			input.x *= -1;
		}
		return input;
	}

}
