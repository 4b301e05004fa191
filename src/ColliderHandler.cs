/*
 * A component whose damage hook and Unity callbacks have empty bodies.
 */
using UnityEngine;

public class ColliderHandler : MonoBehaviour {
	void Start () {
	
	}

	public void OnDamageGet() {
		
	}

	void Update () {
	
	}
}
