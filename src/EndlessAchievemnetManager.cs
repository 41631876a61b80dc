/*
 * Tracks endless-mode goals. In Start, the manager turns each serialized EndlessAchievementInfo
 * into one Achievements subclass. It ticks all of them from its Update and forwards every
 * GameObject given to RegisterObject to each one. Distance and coin goals poll the character or
 * HUD every frame. Swing, shocker and moving-slab goals count distinct components found on or
 * above the registered objects. A met goal calls the manager's Achieved, and the base-class guard
 * lets each goal raise m_achievedCount once.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serializable so an array of these can be filled in the inspector. Only the field that matches
/// m_type is read: m_coins for coins, m_distance for both distance goals and m_count for the rest.
/// </summary>
[System.Serializable]
public class EndlessAchievementInfo
{
	public enum eTypes
	{
		CollectXCoins,
		TravelXDistance,
		TravelXDistanceReverse,
		SwingXTimes,
		ShockersXTimes,
		GreenXTimes,
	};
	public eTypes	m_type;
	public int		m_coins;
	public float	m_distance;
	public int		m_count;
}
public class Achievements
{
	public Achievements(EndlessAchievemnetManager manager)
	{
		m_manager = manager;
		m_achieved = false;
		// The HUD is read from GameManager at construction, so it must already be set there when
		// the manager's Start runs.
		m_hud = GameManager.Instance.m_hud;
	}
	protected EndlessAchievemnetManager m_manager;
	protected HUD			m_hud;
	protected bool	m_achieved;

	public virtual void RegisterObject(GameObject go)
	{
	}
	public virtual void	Activate(){}
	public virtual void	Update(){}
	public virtual void	Achieved()
	{
		// This guard makes Achieved idempotent. Subclasses that keep calling it every frame after
		// reaching their target still add only one to the manager's count.
		if(m_achieved)
			return;

		m_achieved = true;
		m_manager.Achieved();
	}
}
public class AchievementXDistanceReverse : Achievements
{
	public AchievementXDistanceReverse(float distance, EndlessAchievemnetManager manager) : base(manager)
	{
		m_character = GameManager.Instance.m_character;
		m_distance = distance;
		// The start point is sampled at construction, so reverse travel counts from where the
		// character stands when the manager starts.
		m_lastPos = m_character.transform.position;
		m_reverseTravelled = 0;
	}
	private float m_distance;
	private Character m_character;
	private Vector3 m_lastPos;
	private float m_reverseTravelled;

	public override void Activate ()
	{
		base.Activate ();

	}
	public override void Update ()
	{
		base.Update ();
		if(m_achieved)
			return;

		float diff = m_character.m_transform.position.z - m_lastPos.z;
		Debug.Log(diff + " " + m_reverseTravelled);
		// Only frames that move toward lower z add to the total, and forward frames neither add
		// nor reset it. Backward steps of 4 and 7 with a forward run between give -11, whose
		// absolute value beats a target of 10.
		if(diff < 0)
		{
			m_reverseTravelled += diff;
			if(Mathf.Abs(m_reverseTravelled) > m_distance)
				Achieved();
		}
		m_lastPos = m_character.m_transform.position;
	}
	public override void Achieved ()
	{
		base.Achieved ();
	}
}
public class AchievementXDistance : Achievements
{
	public AchievementXDistance(float distance, EndlessAchievemnetManager manager) : base(manager)
	{
		m_character = GameManager.Instance.m_character;
		m_distance = distance;
	}
	private float m_distance;
	private Character m_character;

	public override void Activate ()
	{
		base.Activate ();
	}
	public override void Update ()
	{
		base.Update ();
		// This compares absolute z rather than distance from the start, and it keeps calling
		// Achieved once the target is passed; the base guard stops repeat counts.
		if(m_character.m_transform.position.z >= m_distance)
			Achieved();
	}
	public override void Achieved ()
	{
		base.Achieved ();
	}
}
public class AchievementSwingXTimes : Achievements
{
	public AchievementSwingXTimes(int count, EndlessAchievemnetManager manager) : base(manager)
	{
		m_count = count;
		m_swingsUsed = new List<SlabPendulam>();
	}
	List<SlabPendulam> m_swingsUsed;
	int		m_count;
	
	public override void Activate ()
	{
		base.Activate ();
	}
	public override void RegisterObject (GameObject go)
	{
		base.RegisterObject (go);
		if(m_achieved)
			return;

		// GetComponentInParent checks the object and its ancestors, so touching any child object
		// of a swing counts for that swing.
		SlabPendulam swing = go.GetComponentInParent<SlabPendulam>();
		if(swing != null)
		{
			// found stays true only when the swing is not yet listed, so each swing counts once.
			// With m_count 3, the third distinct swing meets the goal however often the first is
			// touched again.
			bool found = true;
			for(int i=0; i<m_swingsUsed.Count; i++)
			{
				if(m_swingsUsed[i] == swing)
					found = false;
			}
			if(found)
			{
				m_swingsUsed.Add(swing);
				if(m_swingsUsed.Count >= m_count)
					Achieved();
			}
		}
	}	
	public override void Update ()
	{
		base.Update ();
	}
	public override void Achieved ()
	{
		base.Achieved ();
	}
}
public class AchievementXCoins : Achievements
{
	public AchievementXCoins(int coins, EndlessAchievemnetManager manager) : base(manager)
	{
		m_coins = coins;
	}
	private int m_coins;
	
	public override void Activate ()
	{
		base.Activate ();
	}
	public override void Update ()
	{
		base.Update ();
		// Polls the HUD's collected-coin total each frame; reaching exactly m_coins is enough.
		if(m_hud.m_coinsCollected >= m_coins)
			Achieved();
	}
	public override void Achieved ()
	{
		base.Achieved ();
	}
}
public class AchievementShockerXTimes : Achievements
{
	public AchievementShockerXTimes(int count, EndlessAchievemnetManager manager) : base(manager)
	{
		m_count = count;
		m_shockersUsed = new List<Shocker>();
	}
	List<Shocker> m_shockersUsed;
	int		m_count;

	public override void Activate ()
	{
		base.Activate ();
	}
	/// <summary>
	/// Same distinct-object counting as the swing goal, keyed on Shocker components.
	/// </summary>
	public override void RegisterObject (GameObject go)
	{
		base.RegisterObject (go);
		if(m_achieved)
			return;

		Shocker shocker = go.GetComponentInParent<Shocker>();
		if(shocker != null)
		{
			bool found = true;
			for(int i=0; i<m_shockersUsed.Count; i++)
			{
				if(m_shockersUsed[i] == shocker)
					found = false;
			}
			if(found)
			{
				m_shockersUsed.Add(shocker);
				if(m_shockersUsed.Count >= m_count)
					Achieved();
			}
		}
	}

	public override void Update ()
	{
		base.Update ();
	}
	public override void Achieved ()
	{
		base.Achieved ();
	}
}
public class AchievementGreenXTimes : Achievements
{
	public AchievementGreenXTimes(int count, EndlessAchievemnetManager manager) : base(manager)
	{
		m_count = count;
		m_moving = new List<SlabMoving>();
	}
	List<SlabMoving> m_moving;
	int		m_count;

	public override void Activate ()
	{
		base.Activate ();
	}
	/// <summary>
	/// Same distinct-object counting as the swing goal, keyed on SlabMoving components.
	/// </summary>
	public override void RegisterObject (GameObject go)
	{
		base.RegisterObject (go);
		if(m_achieved)
			return;

		SlabMoving slab = go.GetComponentInParent<SlabMoving>();
		if(slab != null)
		{
			bool found = true;
			for(int i=0; i<m_moving.Count; i++)
			{
				if(m_moving[i] == slab)
					found = false;
			}
			if(found)
			{
				m_moving.Add(slab);
				if(m_moving.Count >= m_count)
					Achieved();
			}
		}
	}
	
	public override void Update ()
	{
		base.Update ();
	}
	public override void Achieved ()
	{
		base.Achieved ();
	}
}
/// <summary>
/// Builds one goal per EndlessAchievementInfo, updates them, hands them what the wheel touches and
/// counts each goal met.
/// </summary>
public class EndlessAchievemnetManager : MonoBehaviour
{
	public EndlessAchievementInfo[] m_achievementsInfo;
	private List<Achievements> m_achievements;

	public int m_achievedCount { get; private set; }

	void Awake()
	{
		// Registering in Awake lets other components reach RegisterObject through GameManager.
		GameManager.Instance.m_achievementManager = this;
	}

	// The goals read the rider, so this must start after the loader has placed it.
	void Start()
	{
		m_achievements = new List<Achievements>();
		for(int i=0; i<m_achievementsInfo.Length; i++)
		{
			EndlessAchievementInfo info = m_achievementsInfo[i];
			switch(info.m_type)
			{
			case EndlessAchievementInfo.eTypes.CollectXCoins:
				m_achievements.Add(new AchievementXCoins(info.m_coins, this));
				break;
			case EndlessAchievementInfo.eTypes.TravelXDistance:
				m_achievements.Add(new AchievementXDistance(info.m_distance, this));
				break;
			case EndlessAchievementInfo.eTypes.TravelXDistanceReverse:
				m_achievements.Add(new AchievementXDistanceReverse(info.m_distance, this));
				break;
			case EndlessAchievementInfo.eTypes.SwingXTimes:
				m_achievements.Add(new AchievementSwingXTimes(info.m_count, this));
				break;
			case EndlessAchievementInfo.eTypes.ShockersXTimes:
				m_achievements.Add(new AchievementShockerXTimes(info.m_count, this));
				break;
			case EndlessAchievementInfo.eTypes.GreenXTimes:
				m_achievements.Add(new AchievementGreenXTimes(info.m_count, this));
				break;
			}
			// Index i is the goal just added only while every info entry adds exactly one goal, as
			// each case in the switch does.
			m_achievements[i].Activate();
		}
	}

	void Update()
	{
		for(int i=0; i<m_achievements.Count; i++)
			m_achievements[i].Update();
	}

	/// <summary>
	/// Every goal sees every object. Each subclass ignores objects without its component, and the
	/// base version does nothing.
	/// </summary>
	public void RegisterObject(GameObject go)
	{
		for(int i=0; i<m_achievements.Count; i++)
			m_achievements[i].RegisterObject(go);
	}

	public void Achieved()
	{
		// Each goal reaches this at most once through the base guard.
		m_achievedCount++;
		Debug.Log("Endless goal met: " + m_achievedCount + " of " + m_achievements.Count);
	}
}
