/*
 * Runs one level: Awake publishes the singleton, and Start reads the saved level from GameData to
 * set the wave count, spawn total and enemy types, turns on that level's LevelHandler and starts
 * the first wave through AISpawnHandler. Each completed wave moves currentWave on and restarts
 * spawning, either after a 10-second wait or as soon as the player taps early, which pays gems by
 * speed. Tanks are bought by tapping a tank button and then releasing over a TankSlot, and the gem
 * total is read and written through GameData. The pause, failed, completed and bonus pages share
 * isPageThere and currentPage, so the guarded pages don't stack and HandleClosePanels knows which
 * page to close. Ad and service calls run only when JAllCalls.instance exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake. GeneratorHandler and LevelHandler reach the manager through this field, so it
	/// is valid only after this object's Awake has run.
	/// </summary>
	public static GameManager instance;
	/// <summary>
	/// Container that spawned explosions, air-force copies and LevelHandler objects are parented
	/// under.
	/// </summary>
	public GameObject parentObj;

	public AudioSource upgradeClip,sellClip,repairClip,buttonClip,waveStartClip,explodeClip;
	
	public GameObject explosionEffect_G;
	public GameObject explosionEffect_T;

	/// <summary>
	/// Type "G" or "T" picks the prefab. The copy is parented under parentObj, and its local scale
	/// is set after parenting so it matches the prefab's own local scale. It is placed 2 units
	/// along negative z from obj and destroyed after 2 seconds.
	/// </summary>
	public void LoadExplosionAt(GameObject obj,string type)
	{
		GameObject effect = null;
		switch (type)
		{
		case "G":
			 effect  = Instantiate(explosionEffect_G);
			effect.transform.SetParent(instance.parentObj.transform);
			effect.transform.localScale = explosionEffect_G.transform.localScale;
			effect.transform.position = obj.transform.position + new Vector3(0,0,-2);
			effect.SetActive(true);
			break;
		case "T":
			 effect = Instantiate(explosionEffect_T);
			effect.transform.SetParent (instance.parentObj.transform);
			effect.transform.localScale = explosionEffect_T.transform.localScale;
			effect.transform.position = obj.transform.position + new Vector3 (0, 0, -2);
			effect.SetActive (true);
			break;
		}
		Destroy (effect, 2);
	}
	void Awake()
	{
		// Runs before the singleton is set and only depends on the saved music setting.
		CheckBgMusic ();
		instance = this;
	}
	/// <summary>
	/// Enables this object's AudioSource exactly when MusicOnOff reports music on, so calling it
	/// again brings the player back in line with the setting.
	/// </summary>
	public void CheckBgMusic()
	{
		if(!MusicOnOff.IsMusic())
		{
			GetComponent<AudioSource>().enabled = false;
		}
		else
		{
			GetComponent<AudioSource>().enabled = true;
		}
	}
	void Start()
	{
		
		HideBanner ();
		HideGPlus ();
		// Captured before any wave blink runs, because BlinkWaveText restores the text to this
		// colour.
		defaultWaveColor = currentWaveTxt.color;
		SetLevel ();
		// Adds 200 saved gems on every level start, so the total carries over between plays.
		GameData.SetGems (GameData.GetGems () + 200);
		UpdateInGameText ();
	}
	public void UpdateInGameText()
	{
		gemsTxt.text = GameData.GetGems () + string.Empty;
		currentWaveTxt.text = currentWave + "/" + maxWave;
	}
	/// <summary>
	/// Waves are counted from 1. The maxWave default is replaced by SetLevel before it is shown.
	/// </summary>
	private int currentWave = 1;
	private int maxWave = 3;
	public Text currentWaveTxt,gemsTxt;
	private int maxAiToSpawn;

	public int maxEnemyType = 1;
	/// <summary>
	/// Maps the saved level to wave count, total enemies and enemy types. Levels 0 and 1 share
	/// settings, and levels above 8 use the default; for example, level 3 gives 5 waves, 80 enemies
	/// and 3 types. levelHandler then needs an entry at every level index that can be reached.
	/// </summary>
	private void SetLevel()
	{
		switch(GameData.GetLevel())
		{
		case 0:
		case 1:
			maxWave = 3;
			maxAiToSpawn = 200;
			maxEnemyType = 1;
			break;
		case 2:
			maxWave = 5;
			maxAiToSpawn = 50;
			maxEnemyType = 2;
			break;
		case 3:
			maxWave = 5;
			maxAiToSpawn = 80;
			maxEnemyType = 3;
			break;
		case 4:
			maxWave = 5;
			maxAiToSpawn = 100;
			maxEnemyType = 4;
			break;
		case 5:
			maxWave = 3;
			maxAiToSpawn = 120;
			maxEnemyType = 4;
			break;
		case 6:
			maxWave = 4;
			maxAiToSpawn = 150;
			maxEnemyType = 5;
			break;
		case 7:
			maxWave = 8;
			maxAiToSpawn = 120;
			maxEnemyType = 6;
			break;
		case 8:
			maxWave = 10;
			maxAiToSpawn = 80;
			maxEnemyType = 7;
			break;
		default:
			maxWave = 5;
			maxAiToSpawn = 120;
			maxEnemyType = 7;
			break;
		}

		DisableAllLevels ();
		levelHandler [GameData.GetLevel ()].gameObject.SetActive (true);
		CheckAvailableTanks ();
		if (GameData.GetLevel () == 1) {
			ShowHelp ();
		}
		// Runs last, because the spawn rate is computed from the values set above.
		InvokeFirstWave ();

	}
	public GameObject helpPage,helpPage2,helpPage3;
	/// <summary>
	/// Starts the help chain: helpPage, then helpPage2 from OnHelpClose1, then helpPage3 from
	/// OnHelpClose2 for 3 seconds.
	/// </summary>
	private void ShowHelp()
	{
		ShowPopUp (helpPage, false);

	}
	/// <summary>
	/// Each bonus star starts earned and is set to 0 when lost. OnLevelCompleted adds both to
	/// starsCount.
	/// </summary>
	private int starForTank = 1;
	private int starForFullHealth = 1;
	/// <summary>
	/// Indexed by tank number. CheckAvailableTanks sets entries 1 to 3 and leaves 0 as it is.
	/// </summary>
	public GameObject[] tankLockBtn, tanksUnlockBtn;
	public GameObject powerLockBtn, powerUnlockBtn;

	public GameObject upgradePage;
	private Strick_Player currentTankToUpgrade;
	public TextMesh upgradePriceTxt,repairPriceTxt,sellPriceTxt;
	private Color defaultWaveColor;
	public GameObject helpGoPage;
	/// <summary>
	/// Counts calls to ShowGoHelp so the Go help appears only on the first one.
	/// </summary>
	private int countGoShow;
	public GameObject giftObj;
	public bool isAiFinishedSpawn;
	/// <summary>
	/// Time the 10-second wait before a wave began. GiveSomeGems measures the player's early tap
	/// against it.
	/// </summary>
	private float waitTimeForWave;
	public void OnHelpClose1()
	{
		ShowPopUp (helpPage2, false);
	}
	public void OnHelpClose2()
	{
		helpPage3.SetActive (true);
		Invoke ("DisableHelp3", 3);
	}
	void DisableHelp3()
	{
		helpPage3.SetActive (false);
	}
	void InvokeFirstWave()
	{
		// Total enemies times difficulty, divided by the number of waves. Example: level 2 at
		// difficulty 2 gives 50 × 2 / 5 = 20.
		AISpawnHandler.instance.noOfEnemyPerMinute = maxAiToSpawn * GameData.GetDifficulty () / maxWave;
		AISpawnHandler.instance.startTime_Spawn = Time.time;
		AISpawnHandler.instance.startSpawn = true;
		// Later waves set only startTime_Spawn and startSpawn; this first wave also calls
		// StartSpawnAction.
		AISpawnHandler.instance.StartSpawnAction ();
		// The wave sound plays 1 second after spawning begins.
		Invoke ("FirstWaveClip",1);
	}
	void DisableAllLevels()
	{
		foreach(var level in levelHandler)
		{
			level.gameObject.SetActive (false);
		}
	}
	void FirstWaveClip()
	{
		if (SoundOnOff.IsSound ()) {
			waveStartClip.Play ();
		}
	}
	/// <summary>
	/// Checks tanks 1 to 3 and power 1. Each lock and unlock button pair is switched together, so
	/// exactly one of the two shows.
	/// </summary>
	void CheckAvailableTanks()
	{
		for(int i=1; i<=3; i++)
		{
			if(GameData.IsTankUnlock(i))
			{
				tankLockBtn [i].SetActive (false);
				tanksUnlockBtn [i].SetActive (true);
			}
			else{
				tankLockBtn [i].SetActive (true);
				tanksUnlockBtn [i].SetActive (false);
			}
		}
		if (GameData.IsPowerUnlock (1)) {
			powerLockBtn.SetActive (false);
			powerUnlockBtn.SetActive (true);
		} else {
			powerLockBtn.SetActive (true);
			powerUnlockBtn.SetActive (false);
		}
	}
	public void OnTankClick(GameObject obj)
	{
		OnClick ();
		// Becomes the target of the upgrade, repair and sell buttons until another tank is
		// clicked.
		currentTankToUpgrade = obj.GetComponent<Strick_Player> ();
		upgradePage.SetActive (true);
		upgradePage.transform.localPosition = obj.transform.localPosition;
		// Cleared first so a price from the previously selected tank is not left showing.
		upgradePriceTxt.text = string.Empty;
		repairPriceTxt.text = string.Empty;
		// The upgrade price shows only while the tank can still upgrade. The repair and sell prices
		// always show.
		if(currentTankToUpgrade.CanUpgradable())
		{
			upgradePriceTxt.text = string.Empty + currentTankToUpgrade.GetUpgradeCost ();
		}
		repairPriceTxt.text = string.Empty + currentTankToUpgrade.GetRepairCost ();
		sellPriceTxt.text = string.Empty + currentTankToUpgrade.sellPrice;
	}
	public void OnUpgradeTank()
	{
		// Unity's bool check is also false once the component is destroyed, so a tank already
		// removed is skipped.
		if(currentTankToUpgrade)
		{
			currentTankToUpgrade.OnUpgradTank ();
		}
	}
	public void OnRepairTank()
	{
		if(currentTankToUpgrade)
		{
			currentTankToUpgrade.OnRepairTank ();
		}
	}
	public void OnSellTank()
	{
		if(currentTankToUpgrade)
		{
			currentTankToUpgrade.OnSell ();
		}
	}
	public void OnCloseUpgradePage()
	{
		OnClick ();
		upgradePage.SetActive (false);
	}
	/// <summary>
	/// Plays the wave sound, then switches between white and the default colour 10 times at
	/// 1-second steps, about 20 seconds in all.
	/// </summary>
	IEnumerator BlinkWaveText()
	{
		if (SoundOnOff.IsSound ()) {
			waveStartClip.Play ();
		}
		for(int i=0; i<10; i++)
		{
			currentWaveTxt.color = Color.white;
			yield return new WaitForSeconds (1);
			currentWaveTxt.color = defaultWaveColor;
			yield return new WaitForSeconds (1);
		}
	}
	void ShowGoHelp()
	{
		if (countGoShow == 0) {
			ShowPopUp (helpGoPage, false);
		}
		countGoShow++;
	}
	public void CallBackWaveCompleted()
	{
		// Once the last wave has finished, spawning is flagged done, so currentWave never goes
		// past maxWave; with no enemy left the level completes now, else on the last death.
		if(currentWave >= maxWave)
		{
			isAiFinishedSpawn = true;
			AISpawnHandler.instance.CheckForLevelComplete ();
			return;
		}
		if (GameData.GetLevel () == 1) {
			ShowGoHelp ();
		}
		// Shows the level's wave objects. NextSpawnForWave or OnSpawnByUserClick hides them again
		// when the next wave starts.
		EnableAllGos ();
		StartCoroutine (BlinkWaveText ());
		currentWave++;
		// The gift offer appears when wave 3 begins.
		if(currentWave == 3)
		{
			giftObj.SetActive (true);
		}
		// Any pending wait is stopped so that only one countdown runs.
		if(spawnRoutine != null)
		{
			StopCoroutine (spawnRoutine);
		}
		// Kept so that an early tap can cancel the wait.
		spawnRoutine =  StartCoroutine (NextSpawnForWave ());
		UpdateInGameText ();
	}
	void DisableAllGos()
	{
		levelHandler [GameData.GetLevel ()].DisablAllGos ();
	}
	void EnableAllGos()
	{
		levelHandler [GameData.GetLevel ()].EnableAllGos ();
	}
	/// <summary>
	/// Pays gems by the seconds since the wait began: up to 2 gives 120 × level, up to 4 gives 100
	/// ×, up to 6 gives 80 ×, up to 8 gives 50 ×, and later gives nothing. Example: a tap at 3
	/// seconds on level 4 gives 400.
	/// </summary>
	void GiveSomeGems()
	{
		float value = Time.time - waitTimeForWave;
		if(value <= 2)
		{
			GameData.SetGems (GameData.GetGems () + 120 * GameData.GetLevel ());
		}
		else if(value <= 4)
		{
			GameData.SetGems (GameData.GetGems () + 100 * GameData.GetLevel());
		}else if(value <= 6)
		{
			GameData.SetGems (GameData.GetGems () + 80 * GameData.GetLevel());
		}else if(value <= 8)
		{
			GameData.SetGems (GameData.GetGems () + 50 * GameData.GetLevel());
		}
		UpdateInGameText ();
	}

	public void OnSpawnByUserClick()
	{
		// Runs first, while waitTimeForWave still marks the start of this wait.
		GiveSomeGems ();
		DisableAllGos ();
		OnClick ();
		StartCoroutine (BlinkWaveText ());
		// Cancels the pending countdown so spawning is not started a second time when it would
		// have ended.
		if(spawnRoutine != null)
		{
			StopCoroutine (spawnRoutine);
		}
		spawnRoutine = null;
		AISpawnHandler.instance.startTime_Spawn = Time.time;
		AISpawnHandler.instance.startSpawn = true;
		UpdateInGameText ();
	}
	Coroutine spawnRoutine;
	/// <summary>
	/// WaitForSeconds uses scaled time, so the 10-second wait freezes while the game is paused with
	/// timeScale 0.
	/// </summary>
	IEnumerator NextSpawnForWave()
	{
		waitTimeForWave = Time.time;
		yield return new WaitForSeconds (10);
		AISpawnHandler.instance.startTime_Spawn = Time.time;
		AISpawnHandler.instance.startSpawn = true;
		spawnRoutine = null;
		DisableAllGos ();
	}
	/// <summary>
	/// Indexed by the saved level number.
	/// </summary>
	public LevelHandler[] levelHandler;
	/// <summary>
	/// One base star; OnLevelCompleted adds up to two more, so the value is 1 to 3 when read.
	/// </summary>
	private int starsCount = 1;

	private int currentTankToAdd;
	private bool onActionProgess;
	public GameObject helpToAddTank;
	public GameObject[] tanks;
	private float dragStartTime;
	/// <summary>
	/// Gem cost by tank number; index 4 is the air-force cost. Example: tank 2 costs 150.
	/// </summary>
	int[] slotPrice = new int[]{0, 100, 150, 200, 250, 300};
	/// <summary>
	/// Refuses the tap when gems are short or the tank is locked. Otherwise it starts placement:
	/// shows the help, records clickTime, highlights the slots and remembers which tank to add when
	/// the player releases.
	/// </summary>
	public void AddTankClick(int _no)
	{
		OnClick ();
		if (GameData.GetGems () < slotPrice [_no]) {
			ShowPopUp (popUp_gemsInsuff, false);
			return;
		}
		if (!GameData.IsTankUnlock (_no)) {
			ShowPopUp (popUp_tankisLock, false);
			return;
		}
		helpToAddTank.SetActive (true);
		clickTime = Time.time;
		onActionProgess = true;
		levelHandler [GameData.GetLevel ()].OnTankDrag ();
		currentTankToAdd = _no;
	}
	/// <summary>
	/// Receives the slot under the release, or null from Update. A null or occupied slot ends
	/// placement. Gems are checked again here because the total may have changed since the tap.
	/// </summary>
	public void OnTankRelaseOnSlot(TankSlot _slot)
	{
		// Resetting clickTime here stops Update from cancelling in the same frame, since its
		// 0.5-second test then fails.
		clickTime = Time.time;
		helpToAddTank.SetActive (false);
		if(!_slot || _slot.isOccupied)
		{
			onActionProgess = false;
			return;
		}
		if (GameData.GetGems () < slotPrice [currentTankToAdd]) {
			onActionProgess = false;
			ShowPopUp (popUp_gemsInsuff, false);
			return;
		}
		onActionProgess = fadeObj ? true : false;
		levelHandler [GameData.GetLevel ()].OnTankRelease ();
		// Gems are taken before the tank is created.
		GameData.SetGems (GameData.GetGems () - slotPrice [currentTankToAdd]);

		// Marked before spawning, so a second drop on this slot is refused.
		_slot.isOccupied = true;
		// The copy is made from the tanks[n] template under the template's parent, with its scale.
		// The slot's localPosition is then used as the copy's local position.
		var obj = Instantiate (tanks [currentTankToAdd]);
		obj.transform.SetParent (tanks [currentTankToAdd].transform.parent.transform);
		obj.transform.localScale = tanks [currentTankToAdd].transform.localScale;
		obj.transform.localPosition = tanks [currentTankToAdd].transform.localPosition;
		obj.transform.localPosition = _slot.transform.localPosition;
		obj.GetComponentInChildren<Strick_Player>().currenSlot = _slot;
		obj.SetActive (true);
		UpdateInGameText ();
	}
	/// <summary>
	/// Tells OnCallBackVideo which reward was asked for; it is cleared after each callback.
	/// </summary>
	string rewardType = string.Empty;
	public void OnWatchToGetGift()
	{
		rewardType = "Gift";
		if (JAllCalls.instance) {
			JAllCalls.instance.GiveRewards ();
		}
		// The 120 gift gems are paid by this timer 0.5 seconds later, separate from the video
		// callback.
		Invoke ("GiveCoinsForGift", 0.5f);
	}
	/// <summary>
	/// Closes any open popup first so the gems popup takes its place as currentPopUp.
	/// </summary>
	void GiveCoinsForGift()
	{
		GameData.SetGems (GameData.GetGems () + 120);
		giftObj.SetActive (false);
		UpdateInGameText ();
		if (currentPopUp != null) {
			HidePopUp (currentPopUp);
		}
		ShowPopUp (popUp_gemsGet, true);
	}

	public void OnWatchToGetGems()
	{
		OnClick ();
		rewardType = "Gems";
		// The gems arrive only when JAllCalls calls OnCallBackVideo.
		GiveReward ();
	}

	bool isDrag;
	public RectTransform[] airForceObj;
	public RectTransform currentForceToDrag;

	public GameObject helpToAddForce;
	public GameObject[] inGameContent;

	float clickTime;
	/// <summary>
	/// Requires power 1 to be unlocked and slotPrice[4] gems. It creates a copy of airForceObj[0]
	/// under parentObj, which Update then drags. The gems are charged only when it is dropped.
	/// </summary>
	public void OnAirForce()
	{
		if(!GameData.IsPowerUnlock(1))
		{
			ShowPopUp (popUp_tankisLock, false);
			return;
		}
		if (GameData.GetGems () < slotPrice [4]) {
			ShowPopUp (popUp_gemsInsuff, false);
			return;
		}
		helpToAddForce.SetActive (true);
		dragStartTime = Time.time;
		isDrag = true;

		var airfoce = Instantiate(airForceObj[0].gameObject);
		airfoce.transform.SetParent (instance.parentObj.transform);
		airfoce.transform.localPosition = airForceObj [0].transform.localPosition;
		airfoce.transform.localScale = airForceObj [0].transform.localScale;
		airfoce.SetActive (true);
		currentForceToDrag = airfoce.GetComponent<RectTransform> ();
	}

	void HideInGameContent()
	{
		foreach(var obj in inGameContent)
		{
			obj.SetActive (false);
		}
	}

	void ShowInGameContent()
	{
		foreach(var obj in inGameContent)
		{
			obj.SetActive (true);
		}
	}
	public GameObject levelPausePanel;
	public GameObject fadeObj;
	public GameObject levelFailedPanel;
	public Text xpTxt;
	private int progressValue, xpValue;
	public Image progressFillBar;
	/// <summary>
	/// True while a page or popup is open. The pause, failed and completed pages do nothing while
	/// it is set.
	/// </summary>
	public bool isPageThere;
	/// <summary>
	/// Names the open end page so HandleClosePanels knows what to close.
	/// </summary>
	string currentPage;
	#region Pause_&_End_Page&_Home

	public void OnShowLevelPaused()
	{
		OnClick ();
		if (isPageThere)
			return;
		ShowAdsAt ("levelpas", 0, 0);
		fadeObj.SetActive (true);
		isPageThere = true;
		currentPage = "LevelPaused";
		levelPausePanel.SetActive (true);
		// A timeScale of 0 freezes scaled-time waits and Invoke timers until OnHidePausePage sets
		// it back to 1.
		Time.timeScale = 0;
		HideInGameContent ();
	}
	public void OnHidePausePage()
	{
		OnClick ();
		fadeObj.SetActive (false);
		isPageThere = false;
		currentPage = string.Empty;
		levelPausePanel.SetActive (false);
		Time.timeScale = 1;
		ShowInGameContent ();
	}
	/// <summary>
	/// Called when the generator is destroyed. It is ignored while another page is open, so failed
	/// and completed pages do not stack.
	/// </summary>
	public void OnLevelFailed()
	{
		if (isPageThere)
			return;
		Invoke ("ShowCBanner", 0.45f);
		ShowAdsAt ("levelfail",0.465f,0.456f);
		fadeObj.SetActive (true);
		currentPage = "LevelFailed";
		isPageThere = true;
		xpTxt.text = string.Empty + xpValue;
		progressFillBar.fillAmount = progressValue;
		AnimateIn (levelFailedPanel);
	}
	/// <summary>
	/// The pause page is closed through OnHidePausePage, so the time scale and in-game content are
	/// restored as well.
	/// </summary>
	public void HandleClosePanels()
	{
		OnClick ();
		switch (currentPage) {
		case "LevelFailed":
			AnimateOut (levelFailedPanel);
			break;
		case "LevelCompleted":
			AnimateOut (levelCompletePanel);
			break;
		case "LevelPaused":
			OnHidePausePage ();
			break;
		case "LevelBonus":
			AnimateOut (levelBonusPanel);
			break;
		}
	}
	public void OnRetry()
	{
		OnClick ();
		// Closing panels first matters from pause: it puts timeScale back to 1, and without that
		// the 3-second wait in LoadGame would never end.
		HandleClosePanels ();
		StartCoroutine (LoadGame ());
	}
	public void OnHome()
	{
		OnClick ();
		HandleClosePanels ();
		StartCoroutine (LoadMenu ());
	}
	public void OnNext()
	{
		GameData.SetComeFrom ("Com");
		OnClick ();
		HandleClosePanels ();
		// The order is bonus page if a new level was unlocked, then the unlock popup, then the
		// menu.
		if (canShowLevelBonus) {
			ShowLevelBonusPage ();
			
		} else if (canShowpowerUPUnlock) {
			ShowTankAndPower ();
		} else {
			StartCoroutine (LoadMenu ());
		}
	}
	void ShowLevelBonusPage()
	{
		if (JAllCalls.instance) {
			JAllCalls.instance.ShowExitPage2 ();
		}
		levelBonusTxt.text = levelBonus [starsCount] + string.Empty;
		currentPage = "LevelBonus";
		AnimateIn (levelBonusPanel);
	}
	public void OnClaimLevelBonus()
	{
		if (JAllCalls.instance) {
			JAllCalls.instance.HideAll ();
		}
		OnClick ();
		// The base bonus is multiplied by the saved level, which is already the next level.
		// Example: 3 stars after clearing level 2 gives 250 × 3 = 750.
		GameData.SetGems (GameData.GetGems () + levelBonus [starsCount] * GameData.GetLevel ());
		UpdateInGameText ();
		HandleClosePanels ();
		if (canShowpowerUPUnlock) {
			ShowTankAndPower ();
		} else {
			StartCoroutine (LoadMenu ());
		}
	}
	public void LoadMenuByUnlockPanel()
	{
		StartCoroutine (LoadMenu ());
	}
	private bool isLossTanks;
	private int noOfTankLoss;
	/// <summary>
	/// The third tank loss and any after it remove the tank star; two losses keep it.
	/// </summary>
	public void OnLossTanks()
	{
		noOfTankLoss++;
		if(noOfTankLoss >2)
		{
			starForTank = 0;
		}
	}
	public void CheckTankHealth()
	{
		// Any tank in the scene below 100 health removes the full-health star.
		var arrayOfTanks = FindObjectsOfType<Strick_Player> ();
		foreach(var tank in arrayOfTanks)
		{
			if(tank._healthHandler.currentHealth < 100)
			{
				starForFullHealth = 0;
				break;
			}
		}
	}
	public GameObject levelBonusPanel;
	public Text levelBonusTxt;
	/// <summary>
	/// Indexed by starsCount, which is 1 to 3 here.
	/// </summary>
	private int[] levelBonus = new int[]{ 50, 100, 150, 250 };
	private bool canShowLevelBonus,canShowpowerUPUnlock;
	public GameObject levelCompletePanel;
	public GameObject[] stars;
	public Text xpTxt_Com;

	public void OnLevelCompleted()
	{
		if (isPageThere)
			return;
		isPageThere = true;
		fadeObj.SetActive (true);
		currentPage = "LevelCompleted";
		Invoke ("ShowCBanner", 0.25f);
		ShowAdsAt ("levelcom",0.465f,0.456f);
		AnimateIn (levelCompletePanel);
		CheckTankHealth ();
		// CheckTankHealth must run before this sum. Example: no damage and one tank lost gives 1 +
		// 1 + 1 = 3 stars, so 30 XP.
		starsCount += starForFullHealth + starForTank;
		for(int i=0; i<starsCount; i++)
		{
			stars [i].SetActive (true);
		}
		UnlockLevel ();
		xpTxt_Com.text = ": "+starsCount*10;
	}
	void UnlockLevel()
	{
		// From here on the saved level is the next one, up to 15, the highest level. UnlockTankAndPower,
		// ShowTankAndPower and the bonus multiplier all see it, so case 3 there means level 2 was just
		// cleared. Clearing 15 saves 15 again, which is already unlocked, so no bonus is offered.
		int currentLevel = Mathf.Min (GameData.GetLevel () + 1, 15);
		if (!GameData.IsLevelUnlock (currentLevel)) {
			canShowLevelBonus = true;
		}
		GameData.SetLevelUnlockTo ("true", currentLevel);
		GameData.SetLevel (currentLevel);
		UnlockTankAndPower ();
	}
	void UnlockTankAndPower()
	{
		// Saved levels 3, 4 and 6, reached by clearing levels 2, 3 and 5, offer an unlock page.
		switch (GameData.GetLevel ())
		{
		case 3:
			canShowpowerUPUnlock = true;
			break;
		case 4:
			canShowpowerUPUnlock = true;
			break;
		case 6:
			canShowpowerUPUnlock = true;
			break;
		}
	}
	void ShowTankAndPower()
	{
		// Level 3 unlocks tank 2, level 4 unlocks power 1 and level 6 unlocks tank 3. If the item
		// is already unlocked, or the level is any other, it goes straight to the menu.
		switch (GameData.GetLevel ())
		{
		case 3 :
			if(GameData.IsTankUnlock(2))
			{
				StartCoroutine (LoadMenu());
				break;
			}
			GameData.SetTankiUnlockTo ("true", 2);
			ShowPopUp (popup_Tank2Unlock, false);
			break;
		case 4 :
			if(GameData.IsPowerUnlock(1))
			{
				StartCoroutine (LoadMenu());
				break;
			}
			GameData.SetPowerUnlockTo ("true", 1);
			ShowPopUp (popUp_PowerUpUnlock, false);
			break;
		case 6 :
			if(GameData.IsTankUnlock(3))
			{
				StartCoroutine (LoadMenu());
				break;
			}
			GameData.SetTankiUnlockTo ("true", 3);
			ShowPopUp (popUp_Tank3Unlock, true);
			break;
		default:
			StartCoroutine (LoadMenu ());
			break;
		}
	}
	#endregion
	void Update()
	{
		// Releasing the pointer more than 0.5 seconds after the placement click cancels placement.
		// The delay keeps the click that started placement from ending it.
		if(Input.GetMouseButtonUp(0) && onActionProgess && Time.time > clickTime + 0.5f)
		{
			OnTankRelaseOnSlot (null);
			onActionProgess = false;
		}
		if(isDrag)
		{
			HandleAirForce ();
		}
	}
	void HandleAirForce()
	{
		// Follows the pointer in world x and y and keeps the object's own z, which requires a main
		// camera.
		Vector3 pos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		currentForceToDrag.transform.position = new Vector3 (pos.x, pos.y, currentForceToDrag.transform.position.z);
		// A release after 0.5 seconds fires the force, charges slotPrice[4] and ends the drag.
		if(Input.GetMouseButtonUp(0) && Time.time > dragStartTime + 0.5f)
		{
			var handler = currentForceToDrag.GetComponentInChildren<AirForceHandler> ();
			handler.StartForce ();
			GameData.SetGems (GameData.GetGems () - slotPrice[4]);
			UpdateInGameText ();
			helpToAddForce.SetActive (false);
			isDrag = false;
		}
	}

	public GameObject loadingObj;
	public Text loadingTxt;
	/// <summary>
	/// Shows 0 to 4 dots at 0.1-second steps, then starts itself again, looping until the scene
	/// changes.
	/// </summary>
	IEnumerator AnimateText()
	{
		var dots = ".....";
		for(int i=0;i<dots.Length; i++)
		{
			loadingTxt.text = "LOADING" + dots.Substring (0, i);
			yield return new WaitForSeconds (0.1f);
		}
		StartCoroutine (AnimateText ());
	}
	/// <summary>
	/// Hides ads, shows the banner and the G+ button, and loads Menu after 3 seconds of scaled
	/// time.
	/// </summary>
	IEnumerator LoadMenu()
	{
		loadingObj.SetActive (true);
		HideAll ();
		ShowBanner ();
		ShowGPlus ();
		StartCoroutine (AnimateText ());
		yield return new WaitForSeconds (3);
		SceneManager.LoadScene ("Menu");
	}
	IEnumerator LoadGame()
	{
		loadingObj.SetActive (true);
		HideAll ();
		ShowBanner ();
		ShowGPlus ();
		StartCoroutine (AnimateText ());
		yield return new WaitForSeconds (3);
		SceneManager.LoadScene ("InGame");
	}
	#region The_Popup_Handling
	public GameObject popUp_gemsInsuff;
	public GameObject popUp_gemsGet;
	public GameObject popUp_upgradeReached;
	public GameObject popUp_IsHealthyTank;
	public GameObject popUp_tankisLock;
	public GameObject popup_Tank2Unlock;
	public GameObject popUp_Tank3Unlock;
	public GameObject popUp_PowerUpUnlock;
	private GameObject currentPopUp;
	/// <summary>
	/// Remembers the popup so the reward handlers can close it. showExit also asks JAllCalls for
	/// its exit page.
	/// </summary>
	public void ShowPopUp(GameObject obj, bool showExit)
	{
		if(JAllCalls.instance && showExit)
		{
			JAllCalls.instance.ShowExitPage2();
		}
		isPageThere = true;
		currentPopUp = obj;
		fadeObj.SetActive (true);
		AnimateIn (obj);
	}
	public void HidePopUp(GameObject obj)
	{
		if(JAllCalls.instance)
		{
			JAllCalls.instance.HideAll();
		}
		isPageThere = false;
		currentPopUp = null;
		fadeObj.SetActive (false);
		AnimateOut (obj);
	}
	/// <summary>
	/// Panels use an Animator integer "Index": 1 plays the in animation and 0 plays the out
	/// animation, so every panel passed here needs an Animator.
	/// </summary>
	public void AnimateIn(GameObject obj)
	{
		obj.GetComponent<Animator> ().SetInteger ("Index", 1);
	}
	public void AnimateOut(GameObject obj)
	{
		obj.GetComponent<Animator> ().SetInteger ("Index", 0);
	}
	#endregion
	#region The_Integrated_Call_Handler
	public void OnMoreGames()
	{
		if(JAllCalls.instance)
		{
			JAllCalls.instance.ShowMoreGames();
		}
	}
	public void OnRate()
	{
		if(JAllCalls.instance)
		{
			JAllCalls.instance.OnRate();
		}
	}
	void GiveReward()
	{
		if(JAllCalls.instance)
		{
			JAllCalls.instance.GiveRewards();
		}
	}
	public void OnCallBackVideo()
	{
		// "Gems" pays 250. "Gift" pays nothing here because GiveCoinsForGift pays it.
		switch(rewardType)
		{
		case "Gems":
			GameData.SetGems (GameData.GetGems () + 250);
			UpdateInGameText ();
			if (currentPopUp != null) {
				HidePopUp (currentPopUp);
			}
			ShowPopUp (popUp_gemsGet, true);
			break;
		case "Gift":
			break;
		}
		rewardType = string.Empty;
	}

	public void OnClick()
	{
		if (SoundOnOff.IsSound ()) {
			buttonClip.Play ();
		}
	}
	#endregion

	public void PlayExploidClip()
	{
		if(SoundOnOff.IsSound())
		{
			// Loads the "Exploid" resource and creates a new copy on each call.
			Instantiate (Resources.Load ("Exploid"));
		}
	}
	#region The_Integration_Methods
	void ShowBanner()
	{
		if(JAllCalls.instance)
		{
			JAllCalls.instance.ShowBanner();
		}
	}
	void HideBanner()
	{
		if(JAllCalls.instance)
		{
			JAllCalls.instance.HideBanner();
		}
	}
	void ShowGPlus()
	{
		if(JAllCalls.instance)
		{
			JAllCalls.instance.ShowGPlus ();
		}
	}
	void HideGPlus()
	{
		if(JAllCalls.instance)
		{
			JAllCalls.instance.HideGPlus();
		}
	}
	void ShowCBanner()
	{
		if(JAllCalls.instance)
		{
			JAllCalls.instance.ShowCSmallBanner();
		}
	}
	void ShowAdsAt(string _at,float xval,float yval)
	{
		if(JAllCalls.instance)
		{
			JAllCalls.instance.ShowAdAt(_at,xval,yval);
		}
	}
	void HideAll()
	{
		if(JAllCalls.instance)
		{
			JAllCalls.instance.HideAll();
		}
	}
	void SubmitScore(int _score)
	{
		if(JAllCalls.instance)
		{
			JAllCalls.instance.SubmitScore(_score);
		}
	}
	void UnlockAch()
	{
		if (JAllCalls.instance) {
			// Maps levels 1, 2, 5, 8, 10 and 15 to achievement numbers 1 to 6.
			switch (GameData.GetLevel ())
			{
				case 1:
					JAllCalls.instance.UnlockAchivments (1);
				break;
				case 2:
					JAllCalls.instance.UnlockAchivments (2);
					break;
				case 5:
					JAllCalls.instance.UnlockAchivments (3);
					break;
				case 8:
					JAllCalls.instance.UnlockAchivments (4);
				break;
				case 10:
					JAllCalls.instance.UnlockAchivments (5);
					break;
				case 15:
					JAllCalls.instance.UnlockAchivments (6);
					break;
			}
		}
	}
	#endregion
}
