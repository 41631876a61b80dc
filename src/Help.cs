/*
 * Empty MonoBehaviour; its Start and Update do nothing.
 */
using UnityEngine;

public class Help : MonoBehaviour {
	void Start () {
	}

	void Update () {

	}
}
