using UnityEngine;
using System.Collections.Generic;

//! The spectators on the two stands behind the field (stand 0 on the left, 1 on the right),
//! dressed in their nation's trikot; they jump when their side scores or wins.
[System.Serializable]
public class CrowdManager : MonoBehaviour
{
	[System.NonSerialized]
	public static CrowdManager manager;

	public GameObject spectatorPrefab;

	private string[] standTrikots = new string[2];
	private List<GameObject> spectators = new List<GameObject>(); //!< 8 a stand, stand 0 first.
	private float[] jumpUntil = new float[2]; //!< Real time until which a stand jumps.

	public virtual void Awake()
	{
		manager = this;
	}

	public virtual void SetStandNation(int stand, string trikot)
	{
		this.standTrikots[stand] = trikot;
	}

	public virtual void CreateSpectators()
	{
		this.DeleteSpectators();
		for (int i = 0; i < 16; i++)
		{
			int stand = i / 8;
			// Stand 0 runs from x = -6 to -34 and stand 1 mirrors it from 6 to 34, 4 apart; e.g. i
			// = 9 gives stand 1, x = 10.
			GameObject spectator = Instantiate(this.spectatorPrefab, new Vector3((stand * 2 - 1) * (6 + i % 8 * 4), 1, 10), Quaternion.identity);
			// The trikot is read at creation, so SetStandNation must come first.
			spectator.GetComponent<Renderer>().material = Resources.Load("Trikots/" + this.standTrikots[stand], typeof(Material)) as Material;
			this.spectators.Add(spectator);
		}
	}

	public virtual void DeleteSpectators()
	{
		foreach (GameObject spectator in this.spectators)
			Destroy(spectator);
		this.spectators.Clear();
		this.jumpUntil[0] = 0;
		this.jumpUntil[1] = 0;
	}

	//! The spectators of that stand jump for seconds (real time); -1: until they are deleted.
	public virtual void AnimateStand(int stand, float seconds)
	{
		// MaxValue keeps the stand jumping until DeleteSpectators resets it.
		this.jumpUntil[stand] = seconds < 0 ? float.MaxValue : Time.realtimeSinceStartup + seconds;
	}

	public virtual void Update()
	{
		float now = Time.realtimeSinceStartup;
		for (int i = 0; i < this.spectators.Count; i++)
		{
			Vector3 pos = this.spectators[i].transform.position;
			// Height goes from 1 to 1.8; adding i shifts each spectator's phase.
			pos.y = now < this.jumpUntil[i / 8] ? 1 + 0.8f * Mathf.Abs(Mathf.Sin(now * 12 + i)) : 1;
			this.spectators[i].transform.position = pos;
		}
	}
}
