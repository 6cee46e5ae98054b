using UnityEngine;

/// <summary>
/// Object-Class to store the state of a player at single point in time
/// </summary>
[System.Serializable]
public struct PlayerState
{
	/// <summary>
	/// Saves the position
	/// </summary>
	public Vector3 pos;
	
	/// <summary>
	/// Saves the velocity
	/// </summary>
	public Vector3 vel;
	
	/// <summary>
	/// Saves the input
	/// </summary>
	public Vector3 inp;
}
