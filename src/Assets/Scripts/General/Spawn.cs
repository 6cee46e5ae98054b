using UnityEngine;

//! A place where the ball or a player is put (ManagerBaseClass finds them by tag "Spawn" and id).
[System.Serializable]
public class Spawn : MonoBehaviour
{
	public int id; //!< 0 kickoff ball, 1/2 kickoff players, 3..8 goal kick, 9 menu ball, 10/11 goal places, 12..14 end places.
}
