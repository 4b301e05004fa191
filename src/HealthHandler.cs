/*
 * Tracks health out of 100 and scales the bar's x by currentHealth / 100, so 25 health gives 0.25.
 */
using UnityEngine;

public class HealthHandler : MonoBehaviour {
	public GameObject healthBar;
	public float currentHealth = 100;
	// Use this for initialization
	void Start () {
	
	}

	public void DamageGet(float _damageVal,out bool die)
	{
		currentHealth -= _damageVal;
		UpdateHealth ();
		// Death is reported at zero or below.
		if (currentHealth <= 0) {
			die = true;
			
		} else {
			die = false;
		}
	}
	void UpdateHealth()
	{
		healthBar.transform.localScale = new Vector3 (currentHealth / 100, 1, 1);
	}

	void DestroyTheTank()
	{

	}
	// Update is called once per frame
	void Update () {
	
	}
}
