using UnityEngine;

//! The ad walls around the field; their arrows point at the field for a few seconds at each kickoff.
[System.Serializable]
public class AdWallManager : MonoBehaviour
{
	public GameObject[] arrows;

	private static AdWallManager instance;
	private float arrowsUntil; //!< Real time until which the arrows are shown.

	public virtual void Awake()
	{
		instance = this;
	}

	//! Shows the arrows for seconds (real time); 0 hides them.
	public static void SetArrowTime(float seconds)
	{
		instance.arrowsUntil = Time.realtimeSinceStartup + seconds;
	}

	public virtual void Update()
	{
		foreach (GameObject arrow in this.arrows)
			arrow.GetComponent<Renderer>().enabled = Time.realtimeSinceStartup < this.arrowsUntil;
	}
}
