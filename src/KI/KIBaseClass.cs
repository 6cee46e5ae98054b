/*
 * Holds shared state and per-frame setup for the computer-controlled players. RespawnKI resets the
 * timers and picks a starting strategy. InitFrame fills the spieler, gegner and ball coordinates
 * with a 0.03 velocity look-ahead and a random ball offset, and subclasses read these fields in
 * GetInput. For player 2 the x values are negated, so subclass logic is written for one side.
 */
using UnityEngine;

[System.Serializable]
public class KIBaseClass {
    
  //identity
  protected int strategy, strategy_variante, nextStrategy;
    
  protected float waitForIt, jumpStart, kickStart;
    
  protected bool running;
    
  //state of the local player
  protected float spieler_x;
  protected float spieler_y;
    
  //state of the ball estimation
  protected float ball_x;
  protected float ball_y;
    
  //state of the opponent
  protected float gegner_x;
  protected float gegner_y;
    
  protected int playerID;
    
  protected Vector2 ball_delta;
    
	public virtual void RespawnKI(){
		waitForIt = -1000;
        
		strategy = 1;
		// After a goal, about 40% of respawns start in strategy 4 instead of 1.
		if ((ManagerBaseClass.manager.GetState() == GameState.Goal) && (Random.value < 0.4f))
      		strategy = 4;
    
    strategy_variante = Mathf.FloorToInt(100 * Random.value);
        
    nextStrategy = strategy;
    
    jumpStart = -1;
    kickStart = -1;
    
    running = false;
  }

    public virtual void InitFrame(GameObject player, Player playerScript, GameObject ball, Ball ballScript){
    
   		// ball estimation random offsets
        float ball_offset_range = 3.1415925f;
        float ball_offset_angle = Random.Range(0f, 2 * ball_offset_range);

        float ball_offset_magnitude = 1.2f;
        float ball_x_strength = 0.4f;
        float ball_y_strength = 0.3f;
        
        float ball_x_offset = ball_offset_magnitude * Mathf.Cos(ball_offset_angle);
        float ball_y_offset = ball_offset_magnitude * Mathf.Sin(ball_offset_angle);
        
        // ball_delta carries over between frames. Each call adds a random point on a circle of
        // radius 1.2, then scales x by 0.4 and y by 0.3. This keeps it bounded: x stays within
        // about ±0.8 and y within about ±0.51.
        ball_delta.x += ball_x_offset;
        ball_delta.y += ball_y_offset;
        
        ball_delta.x *= ball_x_strength;
        ball_delta.y *= ball_y_strength;
        
		// generate simple regression model of the players state
        playerID = playerScript.GetID();
                        
		if (playerID == 2) {
        	spieler_x = -1 * player.transform.position.x;
            // Because x is negated, the velocity is subtracted so that the look-ahead follows the
            // mirrored axis.
            spieler_x -= playerScript.state.vel.x * 0.03f;
			
            // players[2-playerID] selects the other player: index 0 for ID 2 and index 1 for ID 1.
            gegner_x = -1 * ManagerBaseClass.manager.players[2-playerID].transform.position.x;
            
            ball_x = -1 * ball.transform.position.x + ball_delta.x;
            ball_x -= ballScript.vel.x * 0.03f;
		} else {
            spieler_x = player.transform.position.x;
            spieler_x += playerScript.state.vel.x * 0.03f;
            
            gegner_x = ManagerBaseClass.manager.players[2-playerID].transform.position.x;
            
            ball_x = ball.transform.position.x + ball_delta.x;
            ball_x += ballScript.vel.x * 0.03f;
		}
		
        spieler_y = player.transform.position.y;
        spieler_y += playerScript.state.vel.y * 0.03f;
        
        gegner_y = ManagerBaseClass.manager.players[2-playerID].transform.position.y;
        
        ball_y = ball.transform.position.y + ball_delta.y;
        ball_y += ballScript.vel.y * 0.03f;
    }
    
  public virtual Vector3 GetInput(){
    return Vector3.left;
  }
}
