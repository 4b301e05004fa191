/*
 * Per-path spawn timer that calls LoadAI at most once a second, during the first second of each
 * 30/noOfEnemyPerMinute-second slot. It ends the wave at 30 s.
 */
using UnityEngine;

public class AISpawnerS : MonoBehaviour {

	float lastSpawnTime;
	public int currentPathIndex;


	void Start () {
		
	}

	void Update () {
		if(GameManager.instance.isPageThere == true) {
			return;
		}
		if(AISpawnHandler.instance.startSpawn == true) {
			float timeTaken = Time.time - AISpawnHandler.instance.startTime_Spawn;
			// At 30 per minute the slot is 1 s, so this is always under 1.
			float calculationForSpawn = timeTaken % (30/AISpawnHandler.instance.noOfEnemyPerMinute);
			if(calculationForSpawn <= 1) {
				if(Time.time >= lastSpawnTime + 1) {
					lastSpawnTime = Time.time;
					AISpawnHandler.instance.LoadAI(currentPathIndex);
				}
			}
			if(timeTaken >= 30) {
				Debug.Log("Finished ");
				AISpawnHandler.instance.startSpawn = false;
				AISpawnHandler.instance.OnFinishWave();
			}
		}
	}
}
