/*
 * A MonoBehaviour component whose Start and Update hooks do nothing.
 */
using UnityEngine;

public class IncrementRenderQueue : MonoBehaviour {
	void Start () {
	
	}
	
	void Update () {
	
	}
}
