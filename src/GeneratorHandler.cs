/*
 * The first hit that takes the generator's health to zero or below explodes it, hides it, fails
 * the level and plays the explosion sound.
 */
using UnityEngine;

public class GeneratorHandler : MonoBehaviour {

	public HealthHandler _healthHandler;
	// Use this for initialization
	private bool isDie;
	void Start () {
	
	}

	public void OnDamageGet(float damageVal)
	{
		// After death, further hits are ignored.
		if (isDie) {
			return;
		}
		_healthHandler.DamageGet (damageVal, out isDie);
		_healthHandler.gameObject.SetActive (true);
		if (isDie) {
			GameManager.instance.LoadExplosionAt (gameObject, "G");
			gameObject.SetActive (false);
			GameManager.instance.OnLevelFailed ();
			GameManager.instance.PlayExploidClip ();
		}
	}
	// Update is called once per frame
	void Update () {
	
	}
}
