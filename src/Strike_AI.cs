using UnityEngine;
using System.Collections;

/// <summary>
/// The enemy, on its root (its collider, tagged Enemy, is on a child): walks the waypoints of
/// currentPath, stops to hit any active tank within attackDistance, and past the last waypoint
/// hits the generator; killed, it plays its die clip and deactivates for reuse.
/// </summary>
public class Strike_AI : MonoBehaviour {

	public PathArray currentPath;
	public Transform _path;
	public HealthHandler _healthHandler;
	public bool isDie;
	public float speed = 1f;
	public float damage = 10f;
	public float attackDelay = 1f;
	public float attackDistance = 1.5f;

	int _pathIndex;
	float lastAttackTime;
	GeneratorHandler _generator;
	bool atGenerator;
	bool isWalking;
	AIAnimator _animator;

	void Awake() {
		_animator = GetComponent<AIAnimator>();
	}

	void OnEnable() {
		atGenerator = false;
		_generator = null;
		// The first hit comes at once, later ones once per attackDelay.
		lastAttackTime = Time.time - attackDelay;
		if(currentPath) {
			_path = currentPath._path[0].transform;
			_pathIndex = 0;
		}
		// The bar shows the health that AISpawnHandler restored, and stays hidden until a hit.
		if(_healthHandler && _healthHandler.gameObject != gameObject) {
			_healthHandler.SendMessage("UpdateHealth", SendMessageOptions.DontRequireReceiver);
			_healthHandler.gameObject.SetActive(false);
		}
		isWalking = true;
		Play(AIAnimator.AnimationType.walk);
	}

	void Update() {
		if(isDie) {
			return;
		}
		Strick_Player tank = FindTankInRange();
		if(tank) {
			isWalking = false;
			if(CanAttack()) {
				Play(AIAnimator.AnimationType.attack);
				tank.OnDamageGet(damage);
				if(tank.gameObject.activeInHierarchy == false) {
					GameManager.instance.OnLossTanks();
				}
			}
			return;
		}
		if(atGenerator) {
			// The generator deactivates when destroyed; from then on the enemy just stands.
			if(_generator && _generator.gameObject.activeInHierarchy && CanAttack()) {
				Play(AIAnimator.AnimationType.attack);
				_generator.OnDamageGet(damage);
			}
			return;
		}
		Walk();
	}

	void Walk() {
		if(_path == null) {
			return;
		}
		if(!isWalking) {
			isWalking = true;
			Play(AIAnimator.AnimationType.walk);
		}
		Vector3 target = new Vector3(_path.position.x, _path.position.y, transform.position.z);
		transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
		if(Vector3.Distance(transform.position, target) < 0.05f) {
			Transform next;
			currentPath.CallBackPathPointReached(out next, _pathIndex, out _pathIndex);
			if(next == null) {
				// Past the last waypoint: stand here and attack the generator.
				atGenerator = true;
				_generator = FindObjectOfType<GeneratorHandler>();
			} else {
				_path = next;
			}
		}
	}

	/// <summary>
	/// The first active tank whose world position is within attackDistance (z ignored), or null.
	/// </summary>
	Strick_Player FindTankInRange() {
		Vector3 here = new Vector3(transform.position.x, transform.position.y, 0);
		foreach(Strick_Player tank in FindObjectsOfType<Strick_Player>()) {
			if(tank.gameObject.activeInHierarchy == false) {
				continue;
			}
			Vector3 there = new Vector3(tank.transform.position.x, tank.transform.position.y, 0);
			if(Vector3.Distance(here, there) <= attackDistance) {
				return tank;
			}
		}
		return null;
	}

	bool CanAttack() {
		if(Time.time - lastAttackTime < attackDelay) {
			return false;
		}
		lastAttackTime = Time.time;
		return true;
	}

	void Play(AIAnimator.AnimationType type) {
		if(_animator) {
			_animator._AnimType = type;
			_animator.Animate();
		}
	}

	public void OnDamageGet(float damageVal) {
		// Hits after death are ignored, so the die clip and deactivation run once.
		if(isDie) {
			return;
		}
		_healthHandler.DamageGet(damageVal, out isDie);
		_healthHandler.gameObject.SetActive(true);
		if(isDie) {
			Play(AIAnimator.AnimationType.die);
			StartCoroutine(DeactivateAfterDie());
		}
	}

	public void OnDamageByAirForce() {
		// A strike takes a whole health bar.
		OnDamageGet(100);
	}

	IEnumerator DeactivateAfterDie() {
		float clipLength = 0;
		if(_animator && _animator._dieClip != null) {
			clipLength = _animator._dieClip.Length * _animator.animationSpeed;
		}
		yield return new WaitForSeconds(clipLength);
		_healthHandler.gameObject.SetActive(false);
		gameObject.SetActive(false);
		// Checked after deactivating, so this enemy no longer counts as active.
		if(GameManager.instance.isAiFinishedSpawn) {
			AISpawnHandler.instance.CheckForLevelComplete();
		}
	}

	/// <summary>
	/// Called by AISpawnHandler before it reuses this enemy (while it is still inactive); the path
	/// and the attack are reset by OnEnable when it is reactivated.
	/// </summary>
	public void ReSetProperties() {
		isDie = false;
		_animator.ResetProperties();
	}
}
