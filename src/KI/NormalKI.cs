/*
 * State-machine controller that reads the coordinates prepared by InitFrame. Strategies 1 to 3
 * choose run and jump input from distances between spieler, gegner and ball. Strategy 4 follows a
 * goal, and 100 is a separate test mode. Each case sets nextStrategy, and the actual switch waits
 * on the waitForIt timer. For player 2, input.x is flipped at the end.
 */
using UnityEngine;

[System.Serializable]
public class NormalKI : KIBaseClass {

    public override Vector3 GetInput(){
        Vector3 input = Vector3.zero;
    
		switch(strategy){
		case 1 :
				// The lead needed to run grows with the height difference. If ball_y - spieler_y =
				// 2.65, the ball must be more than 0.9 + 0.7*2 = 2.3 ahead in x.
				if (ball_x - 0.9f > (spieler_x + 0.7f * Mathf.Max(0f, Mathf.Abs(ball_y - spieler_y) - 0.65f))) {
					if (running)
						input.x = 1;
					else if (kickStart <=0){
						 // Running begins only after this reaction delay runs out, counting down
						 // in unscaled seconds below. It then continues until the ball is no
						 // longer far enough ahead.
						 kickStart = 0.04f*ManagerBaseClass.manager.kiStrength*Random.Range(1f,1.5f);
					}
				} else {
						running = false;
						kickStart = -1;
				}
				
				if (kickStart > 0){
								kickStart -= Time.deltaTime / Time.timeScale;
								if (kickStart < 0){
									input.x = 1;
									running = true;
								}
				}
              
				// The jump is armed only for variations below 66 (about two thirds) and only while
				// no strategy change is pending.
				if ((ball_y > 3 && ball_y < 5) && strategy_variante < 66 && (strategy == nextStrategy) && jumpStart < 0) {
					jumpStart = 0.4f * ManagerBaseClass.manager.kiStrength*Random.Range(1f,1.5f);
				} 
				
				if (jumpStart > 0){
					jumpStart -= Time.deltaTime / Time.timeScale;
					if (jumpStart < 0) input.y = 1;
				}
				
				//smash if opponent on same level
				if ((spieler_x < gegner_x - 1) && (gegner_x < ball_x - 4) && (spieler_x > gegner_x - 3)) {
					input.y = 1;
				}
				
				
				//recalc strategy variation
				if ((spieler_y > 3) || (ball_y > 5)) 
					strategy_variante = Mathf.FloorToInt(100 * Random.value);
					
				
				//check for goal
				if (ball_x < -40) {
					nextStrategy = 3;
					// Setting waitForIt to 0.02 here skips the longer kiStrength delay below, so
					// the switch to strategy 3 happens almost at once.
					if (waitForIt == -1000) waitForIt = 0.02f;
				} else if (spieler_x > ball_x - 0.2f) 
					nextStrategy = 2;
        
			break;
                        
		case 2 :
				if (spieler_x > (ball_x + 1.3f))
					input.x = -1;
      
				if ((spieler_x > ball_x - 1.7f - Mathf.Abs(spieler_y - ball_y)) && (spieler_x < ball_x)) {
					input.x = -1;
				}
				if ((spieler_x > ball_x) && !((spieler_y >= ball_y - 1) && (spieler_y <= ball_y + 0.2f))) {
					input.x = -1;
				}
				if ((spieler_x > ball_x + 2.5f) && (spieler_x < ball_x + 4) && (ball_y < spieler_y + 0.5f)){
						input.y = 1;
				}
                
				//smash if opponent on same level
				if ((spieler_x > gegner_x + 1) && (gegner_x > ball_x + 4)) input.y = 1;
      

                
				//check for goal
				if (ball_x < -38) {
					nextStrategy = 3;
					if (waitForIt == -1000) waitForIt = 0.02f;
				} else if (spieler_x < ball_x - 2) nextStrategy = 1;

			break;
                
			case 3 :
				if (spieler_y < ball_y + 1.8f && ball_y < spieler_y + 2 && spieler_x < ball_x && spieler_x > ball_x - 7) {
					input.x = 1;   
				} else if (spieler_x > -47) {
					input.x = -1;
				} else if ((ball_x < -47) && (ball_y > spieler_y + 0.8f) && jumpStart < 0) jumpStart = 0.2f*(ManagerBaseClass.manager.kiStrength + ManagerBaseClass.manager.kiStrength * Random.value*0.5f);
				
				if (jumpStart > 0){
					jumpStart -= Time.deltaTime / Time.timeScale;
					if (jumpStart < 0) input.y = 1;
				}


				//check for goal
				if (ball_x > -39) {
					nextStrategy = 1;
					if (waitForIt == -1000) waitForIt = 0.02f;
				}
					
			break;
            
			case   4 : //GOAL
				input.x = -1;
              
				nextStrategy = 1;
				if (waitForIt == -1000) waitForIt = 0.1f; // give some time before kickoff

			break;
                        
			case 100 : //COLOR test
				if(spieler_x > ball_x)
					input.x = -1;
                
              	else if(spieler_x < ball_x - 1.45f)
					input.x = 1;
         
        
				if ((spieler_x > ball_x) && (ball_y < 1)) {
					input.y = 1;
				} else if ((spieler_x < ball_x) && (ball_y > 3) && (ball_y < 4))
					input.y = 1;
			break;
        
					
		}
            
    	// reset / set my own waitingtimer if we have a new stratgy
    	if ((nextStrategy != strategy) && waitForIt == -1000) {
      		// A pending change arms the timer with kiStrength times 1 to 1.5. For example,
      		// kiStrength 0.2 gives 0.2 to 0.3 unscaled seconds before the switch.
      		waitForIt = ManagerBaseClass.manager.kiStrength * Random.Range(1f,1.5f);
    	}
    
    	// When the timer runs out, the strategy switches and -1000 marks the timer idle again. The
    	// timer is only decremented while it is positive.
    	if ((waitForIt <= 0) && waitForIt != -1000) {
            //reset wait timer and switch strategies
            strategy = nextStrategy;
            waitForIt = -1000;
      
            //recalc strategy variation
            strategy_variante = Mathf.FloorToInt(100 * Random.value);
		} else if (waitForIt > 0) waitForIt -= Time.deltaTime / Time.timeScale;
      	
        
      	if (playerID == 2) {
			input.x *= -1;
		}
        
    	return input;
  	}
}
