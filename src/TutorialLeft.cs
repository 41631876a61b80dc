/*
 * Empty MonoBehaviour; its Start and Update do nothing.
 */
using UnityEngine;

public class TutorialLeft : MonoBehaviour {
	void Start () {
	
	}
	
	void Update () {
	
	}
}
