using UnityEngine;
using System;

[Serializable]
public class Slab: MonoBehaviour
{
	public Transform m_end;
	public Collider m_collider;
	public Collider m_colliderEnd;

	[SerializeField]
	public SlabInfo m_info;
	
	protected Transform m_transform;

	public virtual void Start()
	{
		m_transform = transform;
	}
	
	public virtual void Update()
	{

	}

	public virtual void FixedUpdate()
	{

	}

	public virtual void OnTriggerEnter (Collider col)
	{
	}

	public virtual void OnCollisionEnter (Collision col)
	{
	}
}

[Serializable]
public class SlabInfo
{
	[SerializeField]
	public GameObject m_next;
	
	[SerializeField]
	public GameObject m_previous;

	[SerializeField]
	public int m_info;
}
