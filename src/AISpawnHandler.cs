/*
 * Spawns and pools enemies for the current level. Start picks the LevelHandler for the saved
 * level, and StartSpawnAction adds one AISpawnerS per path group. Each spawner calls LoadAI with
 * its own index. From seven entries on, LoadAI reuses an inactive pooled enemy if there is one and
 * otherwise clones a random enemy type. The same list is scanned for targeting and for level
 * completion.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AISpawnHandler : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so the last instance to wake is the one every caller reaches.
	/// </summary>
	public static AISpawnHandler instance;
	LevelHandler lv;

	public GameObject[] bug;
	int _availableAIIndex;
	public List<Strike_AI> _allEnemyies = new List<Strike_AI>();
	public PathArray[] allAiPath;

	[Range(0, 100)]
	public float noOfEnemyPerMinute = 30;
	public float startTime_Spawn;
	List<AISpawnerS> aiS = new List<AISpawnerS>();
	float lastSpawnTime;
	public bool startSpawn;

	void Awake() {
		instance = this;	
	}

	void Start () {
		// GameData defaults the level to 1, so with no saved level this reads index 1.
		lv = GameManager.instance.levelHandler[GameData.GetLevel()];
	}
		
	public void LoadAI(int pathArrayIndex) {
		allAiPath = lv.pathArrayEach[pathArrayIndex].pathArray;
		// Below seven entries the pool always grows; from seven on, an inactive entry is reused
		// when one exists.
		if(_allEnemyies.Count >= 7) {
			// A false result means an inactive enemy was found at _availableAIIndex.
			if(IsAnyAIActive(out _availableAIIndex) == false) {
				int path = UnityEngine.Random.Range(0, allAiPath.Length);
				_allEnemyies[_availableAIIndex].currentPath = allAiPath[path];
				_allEnemyies[_availableAIIndex]._path = allAiPath[path]._path[0].transform;
				// A reused enemy gets its path, first waypoint, reset state and health 100 before
				// activation, so it starts like a fresh one.
				_allEnemyies[_availableAIIndex].ReSetProperties();
				_allEnemyies[_availableAIIndex]._healthHandler.currentHealth = 100.0f;
				_allEnemyies[_availableAIIndex].transform.position = allAiPath[path]._SpawnPoint.transform.position;
				_allEnemyies[_availableAIIndex].gameObject.SetActive(true);
			} else {
				int path = UnityEngine.Random.Range(0, allAiPath.Length);
				// The integer Random.Range excludes its upper bound, so maxEnemyType 2 picks 0, 1
				// or 2 and bug needs at least three entries.
				int typeNumber = UnityEngine.Random.Range(0, GameManager.instance.maxEnemyType+1);
				GameObject ai = Instantiate(bug[typeNumber]);
				ai.transform.SetParent(bug[typeNumber].transform.parent.transform);
				ai.transform.localScale = bug[typeNumber].transform.localScale;
				ai.transform.localPosition = bug[typeNumber].transform.localPosition;
				// Strike_AI may sit on a child, so the pool holds that component rather than the
				// root object.
				_allEnemyies.Add(ai.GetComponentInChildren<Strike_AI>());
				ai.GetComponentInChildren<Strike_AI>().currentPath = allAiPath[path];
				ai.transform.localPosition = allAiPath[path]._SpawnPoint.transform.localPosition;
				ai.SetActive(true);
			}
		} else {
			int path = UnityEngine.Random.Range(0, allAiPath.Length);
			int typeNumber = UnityEngine.Random.Range(0, GameManager.instance.maxEnemyType+1);
			GameObject ai = Instantiate(bug[typeNumber]);
			ai.transform.SetParent(bug[typeNumber].transform.parent.transform);
			ai.transform.localScale = bug[typeNumber].transform.localScale;
			ai.transform.localPosition = bug[typeNumber].transform.localPosition;
			_allEnemyies.Add(ai.GetComponentInChildren<Strike_AI>());
			ai.GetComponentInChildren<Strike_AI>().currentPath = allAiPath[path];
			ai.transform.localPosition = allAiPath[path]._SpawnPoint.transform.localPosition;
			ai.SetActive(true);
		}
	}


	/// <summary>
	/// The level counts as complete only when no pooled enemy is active.
	/// </summary>
	public void CheckForLevelComplete() {
		foreach(Strike_AI _ai in _allEnemyies) {
			if(_ai.gameObject.activeInHierarchy) {
				return;
			}
		}
		// An empty list also reaches this call.
		GameManager.instance.OnLevelCompleted();
	}


	public bool IsAnyAIActive(out int detectedAI) {
		// Scans in list order and reports the first inactive index; it returns true with -1 when
		// every entry is active or the list is empty.
		int aiIndex = 0;
		foreach(Strike_AI _ai in _allEnemyies) {
			if(_ai.gameObject.activeInHierarchy == false) {
				detectedAI = aiIndex;
				return false;
			}
			aiIndex++;
		}
		detectedAI = -1;
		return true;
	}
		
	public void StartSpawnAction () {
		int _totalNumberOfPath = lv.pathArrayEach.Length;
		for(int i = 0; i < _totalNumberOfPath; i++) {
			AISpawnerS newSpawnController = this.gameObject.AddComponent<AISpawnerS>();
			newSpawnController.currentPathIndex = i;
			aiS.Add(newSpawnController);
		}
	}

	void Update () {
	}

	public void OnFinishWave() {
		// The flag lives on the singleton, so clearing it stops every spawner's Update.
		instance.startSpawn = false;
		GameManager.instance.CallBackWaveCompleted();
	}
	public List<Strike_AI> _newList;
	public void CheckForTarget(out Transform _ts, GameObject _TargetGetter) {
		// This shares the same list object rather than copying it.
		_newList = _allEnemyies;
		foreach(Strike_AI _ai in _newList) {
			float disFound = Vector3.Distance(_ai.transform.position, _TargetGetter.transform.position);
			// The first match in list order wins, not the nearest one; 5 is a world-space
			// distance.
			if(disFound <= 5 && _ai != null && _ai.gameObject.activeInHierarchy == true && _ai.isDie == false) {
				_ts = _ai.transform;
				return;
			}
		}	
		_ts = null;
	}
}
