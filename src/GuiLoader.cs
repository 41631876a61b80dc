using UnityEngine;

public class GuiLoader : MonoBehaviour
{
	private GameObject m_level;

	// Use this for initialization
	void Start ()
	{
		// The loaded GUI prefab is parented here with zero local offset and no rotation.
		m_level = Instantiate(Resources.Load("GUI/Level", typeof(GameObject))) as GameObject;
		m_level.transform.parent = transform;
		m_level.transform.localPosition = Vector3.zero;
		m_level.transform.localRotation = Quaternion.identity;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
