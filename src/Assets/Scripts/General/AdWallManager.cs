using UnityEngine;

//! The ad walls around the field; their arrows point at the field for a few seconds at each kickoff.
[System.Serializable]
public class AdWallManager : MonoBehaviour
{
	public GameObject[] arrows; //!< The walls' arrows; their Renderers are on while the time runs.

	private static AdWallManager instance;
	private float arrowTime; //!< Real seconds the arrows are still shown.

	public AdWallManager()
	{
		this.arrows = new GameObject[0];
		this.arrowTime = 0;
	}

	public virtual void Awake()
	{
		instance = this;
		this.ShowArrows(false);
	}

	//! Shows the arrows for seconds (real time); 0 hides them.
	public static void SetArrowTime(float seconds)
	{
		if (instance == null)
			return;
		instance.arrowTime = seconds;
		instance.ShowArrows(seconds > 0);
	}

	public virtual void Update()
	{
		if (this.arrowTime <= 0)
			return;
		if (Time.timeScale > 0)
			this.arrowTime -= Time.deltaTime / Time.timeScale;
		if (this.arrowTime <= 0)
		{
			this.arrowTime = 0;
			this.ShowArrows(false);
		}
	}

	protected virtual void ShowArrows(bool show)
	{
		if (this.arrows == null)
			return;
		foreach (GameObject arrow in this.arrows)
		{
			if (arrow == null)
				continue;
			foreach (Component c in arrow.GetComponentsInChildren(typeof(Renderer)))
				(c as Renderer).enabled = show;
		}
	}
}
