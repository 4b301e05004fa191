/*
 * StartForce turns on the trigger and explosion and destroys the object after 2 s, and any
 * Enemy-tagged collider entered meanwhile damages the Strike_AI on its parent.
 */
using UnityEngine;

public class AirForceHandler : MonoBehaviour {

	public GameObject effectExplosion;

	void Start () {
	
	}

	public void StartForce() {
		GetComponent<Collider2D>().enabled = true;
		effectExplosion.SetActive(true);
		Destroy(this.gameObject, 2f);
	}

	void OnTriggerEnter2D(Collider2D col) {
		Debug.Log(col.name);
		if(col.transform.tag == "Enemy") {
			Debug.Log("AiHit");
			col.transform.parent.GetComponent<Strike_AI>().OnDamageByAirForce();
		}
	}

	void Update () {
	
	}
}
