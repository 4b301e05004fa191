/*
 * On each left press, casts a zero-length 2D ray at the pointer's world point and acts on the tag
 * of what it hits: tank slots go to GameManager and buttons run their method.
 */
using UnityEngine;

public class FingureController : MonoBehaviour {


	void Start () {
	
	}
	
	void Update () {
		HandleFingure();
	}

	void HandleFingure() {
		if(Input.GetMouseButtonDown(0)) {
			RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
			if(hit) {
				switch(hit.transform.tag) {
				case "TankSlot": 
					// A TankSlot-tagged object without the component is ignored.
					if(hit.transform.GetComponent<TankSlot>() == false) {
						return;
					}
					GameManager.instance.OnTankRelaseOnSlot(hit.transform.GetComponent<TankSlot>());
					Debug.Log("Using");
					break;
				case "Button": 
					if(hit.transform.GetComponent<_Button>()) {
						hit.transform.GetComponent<_Button>().CallMethod();
					}
					break;
				}
			} else {
			}
		}
	}
}
