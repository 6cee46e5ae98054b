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

	private const int SpectatorsPerStand = 8;
	private const float FirstX = 6; //!< |x| of the spectator nearest the middle.
	private const float Spacing = 4; //!< Distance between two spectators.
	private const float StandHeight = 1; //!< y of a standing spectator.
	private const float StandZ = 10; //!< The stands are behind the field.
	private const float JumpHeight = 0.8f;
	private const float JumpSpeed = 12; //!< Radians per second of the jump cycle.

	private string[] standTrikots;
	private List<GameObject>[] spectators;
	private float[] animTime; //!< Seconds left to jump; -1 until deleted; 0 still.
	private float[] animClock;

	public CrowdManager()
	{
		this.standTrikots = new string[2];
		this.spectators = new List<GameObject>[] { new List<GameObject>(), new List<GameObject>() };
		this.animTime = new float[2];
		this.animClock = new float[2];
	}

	public virtual void Awake()
	{
		manager = this;
	}

	public virtual void SetStandNation(int stand, string trikot)
	{
		if (stand < 0 || stand > 1)
			return;
		this.standTrikots[stand] = trikot;
	}

	public virtual void CreateSpectators()
	{
		this.DeleteSpectators();
		if (this.spectatorPrefab == null)
			return;
		for (int stand = 0; stand < 2; stand++)
		{
			Material mat = null;
			if (this.standTrikots[stand] != null)
				mat = Resources.Load("Trikots/" + this.standTrikots[stand], typeof(Material)) as Material;
			float side = stand == 0 ? -1 : 1;
			for (int i = 0; i < SpectatorsPerStand; i++)
			{
				Vector3 pos = new Vector3(side * (FirstX + i * Spacing), StandHeight, StandZ);
				GameObject spectator = Instantiate(this.spectatorPrefab, pos, Quaternion.identity) as GameObject;
				if (mat != null)
				{
					Renderer rend = this.GetRenderer(spectator);
					if (rend != null)
						rend.material = mat;
				}
				this.spectators[stand].Add(spectator);
			}
		}
	}

	public virtual void DeleteSpectators()
	{
		for (int stand = 0; stand < 2; stand++)
		{
			foreach (GameObject spectator in this.spectators[stand])
				Destroy(spectator);
			this.spectators[stand].Clear();
			this.animTime[stand] = 0;
			this.animClock[stand] = 0;
		}
	}

	//! The spectators of that stand jump for seconds (real time); -1: until they are deleted.
	public virtual void AnimateStand(int stand, float seconds)
	{
		if (stand < 0 || stand > 1)
			return;
		this.animTime[stand] = seconds;
		this.animClock[stand] = 0;
	}

	public virtual void Update()
	{
		float dt = Time.timeScale > 0 ? Time.deltaTime / Time.timeScale : 0;
		for (int stand = 0; stand < 2; stand++)
		{
			if (this.animTime[stand] == 0)
				continue;
			bool jumping = true;
			if (this.animTime[stand] > 0)
			{
				this.animTime[stand] -= dt;
				if (this.animTime[stand] <= 0)
				{
					this.animTime[stand] = 0;
					jumping = false;
				}
			}
			this.animClock[stand] += dt;
			for (int i = 0; i < this.spectators[stand].Count; i++)
			{
				GameObject spectator = this.spectators[stand][i];
				if (spectator == null)
					continue;
				Vector3 pos = spectator.transform.position;
				pos.y = StandHeight;
				if (jumping)
					pos.y += JumpHeight * Mathf.Abs(Mathf.Sin(this.animClock[stand] * JumpSpeed + i));
				spectator.transform.position = pos;
			}
		}
	}

	protected virtual Renderer GetRenderer(GameObject obj)
	{
		Renderer rend = obj.GetComponent<Renderer>();
		if (rend != null)
			return rend;
		Component[] rends = obj.GetComponentsInChildren(typeof(Renderer));
		if (rends.Length > 0)
			return rends[0] as Renderer;
		return null;
	}
}
