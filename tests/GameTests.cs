// Jobs 8 to 18 (in the game), each through the InGame scene as a player goes; then the rules that
// they rest on. Enemies are killed now and then through their own OnDamageGet, as a bullet would,
// so that the generator stands while the waves run out.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test loads a level through Play.ToLevel, whose saved callback sets stored data. It then
/// advances game time with Host.Wait, taps or presses objects by name, and asserts on scene
/// objects, GameData and labels. The helpers share the GameManager and AISpawnHandler singletons
/// and read the spawner's pool on every call, so they also see enemies spawned since the last one.
/// Gem figures rest on a level adding 200 to the saved gems when it starts: saved 0 gives 200 and
/// saved 100 gives 300 in Job14.
/// </summary>
public class GameTests
{
    static GameManager GM => GameManager.instance;
    static AISpawnHandler AI => AISpawnHandler.instance;
    /// <summary>
    /// The pool also keeps enemies that died and were disabled until they are reused (Job11), so
    /// only active ones count as alive.
    /// </summary>
    static List<Strike_AI> Alive => AI._allEnemyies.Where(e => e.gameObject.activeInHierarchy).ToList();
    static int Gems => GameData.GetGems();
    /// <summary>
    /// Reads a UI Text label, or the TextMesh text when the object has no Text component.
    /// </summary>
    static string Txt(string name) => Host.Find(name).GetComponent<Text>()?.text ?? Host.Find(name).GetComponent<TextMesh>().text;
    /// <summary>
    /// Searches the named object and its children, so a tank root such as tanks1(Clone) yields the
    /// Strick_Player below it.
    /// </summary>
    static T Of<T>(string name) where T : Component => Host.Find(name).GetComponentInChildren<T>();
    static float Health(string name) => Of<HealthHandler>(name).currentHealth;

    /// <summary>
    /// Distance in the x/y plane only: a difference of (3, 4, 7) gives 5.
    /// </summary>
    static float Flat(Vector3 d) => new Vector3(d.x, d.y, 0).magnitude;

    /// <summary>
    /// 100 damage is a full enemy's health (Job11), so each hit kills. The default of 99 takes
    /// every active enemy up to 99, and Kill(1) takes just the first.
    /// </summary>
    static void Kill(int n = 99) { foreach (var e in Alive.Take(n)) e.OnDamageGet(100); }

    // Runs until the condition holds (at most `max` seconds), a step at a time.
    static void Until(Func<bool> done, float max = 60, float step = 0.5f)
    {
        // The condition is checked before each wait, and the assert checks it once more, so it may
        // come true on the last step. With max 2 and step 0.03, that is up to 67 waits.
        for (float t = 0; t < max && !done(); t += step) Host.Wait(step);
        Assert.True(done());
    }

    // Runs to the end of the current wave, killing the walkers every few seconds; those spawned
    // in the last seconds are left.
    static void WaveEnd()
    {
        // Each wait aims at 0.05 s past 30 s after the wave's spawn start, clamped to 0.04–3 s.
        // With the wave started at 10 and the clock at 35, it waits 3 s. At 39.99 it waits 0.06 s.
        // The loop stops once AI.startSpawn turns false.
        do { Kill(); Host.Wait(Math.Clamp(AI.startTime_Spawn + 30.05f - Time.time, 0.04f, 3)); } while (AI.startSpawn);
    }

    static void PlaceTank(int slot)
    {
        // Selecting tank 1 turns the free slots green, and the tap places the tank there for 100
        // gems (Job10).
        Host.Press("tanksUnlockBtn1");
        Host.Tap("allTankSlot" + slot);
    }

    [Fact]
    public void Job08_LevelStart()
    {
        // Tank 2 is saved as unlocked, so the buttons for tanks 1 and 2 show unlocked and tank 3
        // shows locked.
        Play.ToLevel(1, saved: () => GameData.SetTankiUnlockTo("true", 2));
        Assert.Equal("InGame", Engine.SceneName);
        Assert.True(Play.Active("levelHandler1"));
        Assert.False(Play.Active("levelHandler2"));
        Assert.Equal(66, AI.noOfEnemyPerMinute); // 200 enemies over 3 waves
        Assert.Equal(200, Gems);
        Assert.Equal("200", Txt("gemsTxt"));
        Assert.Equal("1/3", Txt("currentWaveTxt"));
        Assert.True(Play.Active("tanksUnlockBtn1") && Play.Active("tanksUnlockBtn2") && Play.Active("tankLockBtn3"));
        Assert.False(Play.Active("tankLockBtn2") || Play.Active("tanksUnlockBtn3"));
        Assert.True(Play.Active("powerLockBtn"));
        Assert.False(Play.Active("powerUnlockBtn"));
        // The help blocks the first wave until it is read.
        Assert.Equal(1, Play.Index("helpPage"));
        // Three seconds with the help open still spawn no enemy.
        Host.Wait(3);
        Assert.Empty(AI._allEnemyies);
        Host.Press("helpPageClose");
        Assert.Equal(1, Play.Index("helpPage2"));
        Host.Press("helpPage2Close");
        Assert.True(Play.Active("helpPage3"));
        // helpPage3 closes itself within these 5 s and spawning starts. Level 1 spawns only the
        // bug0 and bug1 prefabs.
        Host.Wait(5);
        Assert.False(Play.Active("helpPage3"));
        Assert.True(Alive.Count >= 3);
        Assert.All(Alive, e => Assert.Matches(@"^bug[01]\(Clone\)$", e.name));
    }

    [Fact]
    public void Job09_Waves()
    {
        Play.ToLevel(2);
        Host.Wait(2);
        var e = Alive[0];
        // The enemy follows a path from the level's first path set. It enters 2.5 units above or
        // below the centre and moves right.
        Assert.Contains(e.currentPath, GM.levelHandler[2].pathArrayEach[0].pathArray);
        var p = e.transform.position;
        Assert.Equal(2.5f, Math.Abs(p.y), 3);
        Host.Wait(3);
        Assert.True(e.transform.position.x > p.x + 1);
        WaveEnd();
        Assert.Equal("2/5", Txt("currentWaveTxt"));
        Assert.True(Play.Active("waveGos0") && Play.Active("waveGos1"));
        int gems = Gems;
        // With no tap, the next wave starts on its own about 10 s after the last one ended. It has
        // not started at 9.5 s, has started by 10.1 s, and gives no go bonus.
        Host.Wait(9.5f);
        Assert.False(AI.startSpawn);
        Host.Wait(0.6f);
        Assert.True(AI.startSpawn);
        Assert.False(Play.Active("waveGos0") || Play.Active("waveGos1"));
        Assert.Equal(gems, Gems);
        WaveEnd();
        Assert.Equal("3/5", Txt("currentWaveTxt"));
        Assert.True(Play.Active("giftObj"));
        // Tapping either go button right after wave 2 ends starts wave 3 at once and hides both
        // buttons. The gift shown after wave 2 stays.
        Host.Tap("waveGos1");
        Assert.True(AI.startSpawn);
        Assert.False(Play.Active("waveGos0"));
        Assert.Equal(gems + 240, Gems); // at once on level 2: 120 * 2
        Assert.Equal(gems + 240 + "", Txt("gemsTxt"));
        // Each pass ends a wave and waits 10.1 s for the next one to start on its own, until the
        // spawner reports all waves spawned.
        for (WaveEnd(); !GM.isAiFinishedSpawn; WaveEnd()) Host.Wait(10.1f);
        Assert.Equal("5/5", Txt("currentWaveTxt"));
        int pool = AI._allEnemyies.Count;
        var left = Alive;
        // After the last wave nothing new is spawned: the pool keeps its size, and every enemy
        // left is still active 10 s later.
        Host.Wait(10);
        Assert.Equal(pool, AI._allEnemyies.Count);
        Assert.Subset(left.ToHashSet(), Alive.ToHashSet());
    }

    [Fact]
    public void Job10_PlaceTank()
    {
        Play.ToLevel(2);
        // Tank 2 is locked on a fresh save, so its button only shows the lock popup.
        Host.Press("tankLockBtn2");
        Assert.Equal(1, Play.Index("popUp_tankisLock"));
        Host.Press("popUp_tankisLockClose");
        Host.Press("tanksUnlockBtn1");
        var slot = Of<TankSlot>("allTankSlot2");
        Assert.Equal(Color.green, slot.GetComponent<SpriteRenderer>().color);
        // The tank takes the slot's position and marks the slot occupied. Gems go from 200 to 100,
        // and the slot turns back to white.
        Host.Tap("allTankSlot2");
        var tank = Host.Find("tanks1(Clone)");
        Assert.True(tank.activeInHierarchy);
        Assert.Equal(slot.transform.position, tank.transform.position);
        Assert.True(slot.isOccupied);
        Assert.Equal(100, Gems);
        Assert.Equal("100", Txt("gemsTxt"));
        Assert.Equal(Color.white, slot.GetComponent<SpriteRenderer>().color);
        // Slot 2 is already occupied, so this second placement adds no tank and costs nothing.
        PlaceTank(2);
        Assert.Single(Engine.Objects, o => o.name == "tanks1(Clone)");
        Assert.Equal(100, Gems);
        // A free slot takes a second tank, which spends the last 100 gems. The next selection then
        // finds too few gems.
        PlaceTank(3);
        Assert.Equal(2, Engine.Objects.Count(o => o.name == "tanks1(Clone)" && o.activeInHierarchy));
        Assert.Equal(0, Gems);
        Host.Press("tanksUnlockBtn1");
        Assert.Equal(1, Play.Index("popUp_gemsInsuff"));
    }

    [Fact]
    public void Job11_TanksFight()
    {
        Play.ToLevel(2);
        PlaceTank(0);
        var tank = Of<Strick_Player>("tanks1(Clone)");
        var turn = tank.transform.rotation;
        Func<GameObject> shot = () => Engine.Objects.FirstOrDefault(o => o.name == "bullet(Clone)" && o.activeInHierarchy);
        // Polls every 0.03 s for up to 2 s until the tank has fired.
        Until(() => shot() != null, 2, 0.03f);
        var bullet = shot().transform;
        var foe = bullet.GetComponent<P_Bullet>().target.GetComponent<Strike_AI>();
        // The tank has turned towards its target before firing.
        Assert.NotEqual(turn.z, tank.transform.rotation.z);
        float far = Vector3.Distance(bullet.position, foe.transform.position);
        Host.Wait(0.1f);
        Assert.True(Vector3.Distance(bullet.position, foe.transform.position) < far);
        Host.Wait(1);
        Assert.True(foe._healthHandler.currentHealth < 100);
        // A killed enemy plays the die animation and is disabled within 0.3 s.
        Until(() => foe.isDie, 10, 0.1f);
        Assert.Equal(AIAnimator.AnimationType.die, foe.GetComponent<AIAnimator>()._AnimType);
        Host.Wait(0.3f);
        Assert.False(foe.gameObject.activeSelf);
        // The pooled enemy comes back within 20 s with full health, far to the left at x < -8.5.
        Until(() => foe.gameObject.activeSelf, 20);
        Assert.False(foe.isDie);
        Assert.Equal(100, foe._healthHandler.currentHealth);
        Assert.True(foe.transform.position.x < -8.5f);
    }

    [Fact]
    public void Job12_EnemiesFight()
    {
        // No enemy is killed here, so they reach the tank at slot 4 and then the generator.
        Play.ToLevel(5);
        PlaceTank(4);
        var slot = Of<TankSlot>("allTankSlot4");
        var root = Host.Find("tanks1(Clone)");
        var tank = Of<Strick_Player>("tanks1(Clone)");
        Until(() => tank._healthHandler.currentHealth < 100, 40);
        Assert.True(tank._healthHandler.gameObject.activeInHierarchy);
        // At least one enemy is in its attack animation within 1.2 units of the tank, on the x/y
        // plane.
        Assert.Contains(Alive, e => e.GetComponent<AIAnimator>()._AnimType == AIAnimator.AnimationType.attack
            && Flat(e.transform.position - tank.transform.position) <= 1.2f);
        // A destroyed tank disables its root, frees its slot and leaves an explosion.
        Until(() => !root.activeSelf, 20, 0.1f);
        Assert.False(slot.isOccupied);
        Assert.True(Play.Active("explosionEffect_T(Clone)"));
        // With the tank gone the enemies hit the generator. Its loss shows an explosion and the
        // level failed panel.
        Until(() => Health("Generator") < 100, 20);
        Until(() => !Play.Active("Generator"), 20, 0.1f);
        Assert.True(Play.Active("explosionEffect_G(Clone)"));
        Assert.Equal(1, Play.Index("levelFailedPanel"));
    }

    [Fact]
    public void Job13_TankMenu()
    {
        // Saved 100 plus the level's 200 gives 300, and placing the tank leaves 200.
        Play.ToLevel(2, saved: () => GameData.SetGems(100));
        PlaceTank(2);
        var tank = Of<Strick_Player>("tanks1(Clone)");
        Host.Tap("tanks1(Clone)");
        Assert.True(Play.Active("upgradePage"));
        Assert.Equal(new[] { "50", "50", "50" }, new[] { Txt("upgradePriceTxt"), Txt("repairPriceTxt"), Txt("sellPriceTxt") });
        // Repairing a tank at full health only shows a popup.
        Host.Tap("OnRepairTank");
        Assert.Equal(1, Play.Index("popUp_IsHealthyTank"));
        Host.Press("popUp_IsHealthyTankClose");
        tank.OnDamageGet(40); // as an enemy would
        // The repair restores 100 health for 50 gems, from 200 to 150, and closes the menu.
        Host.Tap("OnRepairTank");
        Assert.Equal(100, tank._healthHandler.currentHealth);
        Assert.Equal(150, Gems);
        Assert.False(Play.Active("upgradePage"));
        Host.Tap("tanks1(Clone)");
        // The first upgrade costs 50 (150 to 100). It sets range 4.8 and damage 20 and swaps the
        // level sprite from 0 to 1.
        Host.Tap("OnUpgradeTank");
        Assert.Equal(100, Gems);
        Assert.Equal("100", Txt("gemsTxt"));
        Assert.Equal(4.8f, tank.attackDistance);
        Assert.Equal(20, tank._bulleHandler[0].damagePower);
        Assert.True(tank.upgradeSprite[1].activeSelf && !tank.upgradeSprite[0].activeSelf);
        Host.Tap("tanks1(Clone)");
        Assert.Equal("50", Txt("upgradePriceTxt"));
        // The repair price grows by 50 with each upgrade: 50, then 100, then 150.
        Assert.Equal("100", Txt("repairPriceTxt"));
        Host.Tap("OnUpgradeTank");
        // The second upgrade costs 50 (100 to 50). It gives range 8, damage 30, a 0.45 s attack
        // delay and sprite 2.
        Assert.Equal(50, Gems);
        Assert.Equal(8, tank.attackDistance);
        Assert.Equal(30, tank._bulleHandler[0].damagePower);
        Assert.Equal(0.45f, tank._bulleHandler[0].attackDelay);
        Assert.True(tank.upgradeSprite[2].activeSelf && !tank.upgradeSprite[1].activeSelf);
        Host.Tap("tanks1(Clone)");
        Assert.Equal("150", Txt("repairPriceTxt")); // as charged below
        // After two upgrades the tank is at its top level, so a third shows the limit popup.
        Host.Tap("OnUpgradeTank");
        Assert.Equal(1, Play.Index("popUp_upgradeReached"));
        Host.Press("popUp_upgradeReachedClose");
        tank.OnDamageGet(40);
        Host.Tap("OnRepairTank");
        // The repair now costs 150 against 50 gems held, so it is refused.
        Assert.Equal(1, Play.Index("popUp_gemsInsuff"));
        Host.Press("popUp_gemsInsuffClose");
        // Selling pays 50, giving 100, removes the tank and frees slot 2.
        Host.Tap("OnSellTank");
        Assert.False(Play.Active("tanks1(Clone)"));
        Assert.False(Of<TankSlot>("allTankSlot2").isOccupied);
        Assert.Equal(100, Gems);
        Assert.False(Play.Active("upgradePage"));
    }

    [Fact]
    public void Job14_AirStrike()
    {
        Play.ToLevel(2);
        // A locked power shows the same lock popup as a locked tank.
        Host.Press("powerLockBtn");
        Assert.Equal(1, Play.Index("popUp_tankisLock"));
        Play.ToLevel(2, saved: () => { GameData.SetPowerUnlockTo("true", 1); GameData.SetGems(0); });
        // The air strike costs 250 (300 to 50 below), so 200 gems are not enough and no hint
        // shows.
        Host.Press("powerUnlockBtn");
        Assert.Equal(1, Play.Index("popUp_gemsInsuff"));
        Assert.False(Play.Active("helpToAddForce"));
        Assert.Equal(200, Gems);
        Play.ToLevel(2, saved: () => { GameData.SetPowerUnlockTo("true", 1); GameData.SetGems(100); });
        Assert.True(Play.Active("powerUnlockBtn"));
        Host.Wait(5);
        // The strike target is the rightmost enemy. The check enemy is any enemy more than 2 units
        // from it.
        var foe = Alive.OrderBy(e => e.transform.position.x).Last();
        var away = Alive.First(e => Flat(e.transform.position - foe.transform.position) > 2);
        Host.Press("powerUnlockBtn");
        Assert.True(Play.Active("helpToAddForce"));
        Host.Tap(foe.transform.position.x, foe.transform.position.y); // too soon: still dragging
        Assert.Equal(300, Gems);
        Host.Wait(0.5f);
        // Half a second later, a tap 0.5 units from the foe strikes. It kills the foe, spares the
        // distant enemy, takes 250 gems and hides the hint. The explosion is gone within 2 s.
        Host.Tap(foe.transform.position.x + 0.5f, foe.transform.position.y);
        Host.Wait(0.1f);
        Assert.True(Play.Active("effectExplosion"));
        Assert.True(foe.isDie);
        Assert.Equal(100, away._healthHandler.currentHealth);
        Assert.Equal(50, Gems);
        Assert.Equal("50", Txt("gemsTxt"));
        Assert.False(Play.Active("helpToAddForce"));
        Host.Wait(2);
        Assert.False(Play.Active("effectExplosion"));
    }

    [Fact]
    public void Job15_GiftAndVideoGems()
    {
        Play.ToLevel(2);
        // Ending wave 1 and tapping go early makes wave 2 run, and the gift appears when wave 2
        // ends.
        WaveEnd();
        Host.Tap("waveGos0");
        WaveEnd();
        int gems = Gems;
        Host.Tap("giftObj");
        Host.Wait(0.6f);
        // The gift gives 120 after up to 0.6 s, not doubled on level 2, and hides itself.
        Assert.Equal(gems + 120, Gems);
        Assert.Equal(gems + 120 + "", Txt("gemsTxt"));
        Assert.Equal(1, Play.Index("popUp_gemsGet"));
        Assert.False(Play.Active("giftObj"));
        Host.Press("popUp_gemsGetClose");
        Assert.Equal(0, Play.Index("popUp_gemsGet"));
        Host.Press("OnWatchToGetGems");
        Host.Wait(0.5f);
        // The video adds 250 more (370 − 120) and shows the same gems popup.
        Assert.Equal(gems + 370, Gems);
        Assert.Equal(gems + 370 + "", Txt("gemsTxt"));
        Assert.Equal(1, Play.Index("popUp_gemsGet"));
    }

    [Fact]
    public void Job16_Pause()
    {
        Play.ToLevel(2);
        Host.Wait(2);
        var foe = Alive[0].transform;
        Host.Press("OnShowLevelPaused");
        var at = foe.position;
        float time = Time.time;
        Assert.Equal(1, Play.Index("levelPausePanel"));
        // Pausing sets timeScale to 0. Game time then stays put and the enemy does not move for 3
        // s.
        Assert.Equal(0, Time.timeScale);
        Assert.False(Play.Active("inGameContent0") || Play.Active("inGameContent1"));
        Host.Wait(3);
        Assert.Equal(time, Time.time);
        Assert.Equal(at, foe.position);
        Host.Press("OnHidePausePage");
        Assert.False(Play.Active("levelPausePanel"));
        Assert.Equal(1, Time.timeScale);
        Assert.True(Play.Active("inGameContent0") && Play.Active("inGameContent1"));
        Host.Wait(1);
        Assert.True(foe.position.x > at.x);
        Host.Press("OnShowLevelPaused");
        // Going home from the pause menu reaches Menu within 3.1 s and sets timeScale back to 1.
        Host.Press("OnHome");
        Host.Wait(3.1f);
        Assert.Equal("Menu", Engine.SceneName);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Job17_LevelComplete()
    {
        Play.ToLevel(2);
        // Each wave is ended and the next one started at once with go, until all are spawned. The
        // last Kill then clears those left.
        do { WaveEnd(); if (!GM.isAiFinishedSpawn) Host.Tap("waveGos0"); } while (!GM.isAiFinishedSpawn);
        Kill();
        Host.Wait(0.5f);
        Assert.Equal(1, Play.Index("levelCompletePanel"));
        // No tank was lost, so all three stars show and XP reads 30.
        Assert.True(Play.Active("stars0") && Play.Active("stars1") && Play.Active("stars2"));
        Assert.Equal(": 30", Txt("xpTxt_Com"));
        Assert.True(GameData.IsLevelUnlock(3));
        Assert.Equal(3, GameData.GetLevel());
        int gems = Gems;
        Host.Press("OnNext");
        Assert.Equal(0, Play.Index("levelCompletePanel"));
        Assert.Equal(1, Play.Index("levelBonusPanel"));
        Assert.Equal("250", Txt("levelBonusTxt"));
        Host.Press("OnClaimLevelBonus");
        Assert.Equal(gems + 750, Gems); // 250 for 3 stars, times the next level
        // Clearing level 2 unlocks tank 2 only. Power 1 and tank 3 stay locked.
        Assert.Equal(1, Play.Index("popup_Tank2Unlock"));
        Assert.True(GameData.IsTankUnlock(2));
        Assert.False(GameData.IsPowerUnlock(1) || GameData.IsTankUnlock(3));
        Host.Press("popup_Tank2UnlockClose");
        Host.Wait(3.1f);
        Assert.Equal("Menu", Engine.SceneName);
        Assert.Equal(1, Play.Index("levelSelectionPanel"));
    }

    [Fact]
    public void Job18_LevelFailed()
    {
        // Untouched, level 5's enemies destroy the generator within 60 s.
        Play.ToLevel(5);
        Until(() => Play.Index("levelFailedPanel") == 1, 60);
        // Retry reloads the same level from wave 1 with the generator at full health.
        Host.Press("OnRetry");
        Host.Wait(3.1f);
        Assert.Equal("InGame", Engine.SceneName);
        Assert.True(Play.Active("levelHandler5"));
        Assert.Equal("1/3", Txt("currentWaveTxt"));
        Assert.Equal(0, Play.Index("levelFailedPanel"));
        Assert.Equal(100, Health("Generator"));
        Until(() => Play.Index("levelFailedPanel") == 1, 60);
        Host.Press("OnHome");
        Host.Wait(3.1f);
        Assert.Equal("Menu", Engine.SceneName);
    }

    // A kill after the last wave completes the level only when no enemy is left; the third tank
    // lost costs the tank star; clearing level 5 unlocks tank 3.
    [Fact]
    public void Rules_Job17_CompleteWhenNoneLeft_ThirdTankLostCostsStar()
    {
        // Saved 100 plus the level's 200 buys the three tanks at 100 each.
        Play.ToLevel(5, saved: () => GameData.SetGems(100));
        var slot = Of<TankSlot>("allTankSlot4");
        for (int i = 0; i < 3; i++)
        {
            PlaceTank(4);
            Assert.True(slot.isOccupied);
            // Each tank is left until enemies destroy it, then every enemy is killed so the
            // generator holds.
            Until(() => !slot.isOccupied, 60);
            Kill();
        }
        while (!GM.isAiFinishedSpawn) WaveEnd();
        // At least two enemies remain, so Kill(1) leaves some alive and the level must not
        // complete yet.
        Assert.True(Alive.Count >= 2);
        Kill(1);
        Host.Wait(1);
        Assert.Equal(0, Play.Index("levelCompletePanel"));
        Kill();
        Host.Wait(1);
        Assert.Equal(1, Play.Index("levelCompletePanel"));
        Assert.True(Play.Active("stars1"));
        Assert.False(Play.Active("stars2"));
        // stars2 stays off and XP reads 20, against 30 with all three stars in Job17.
        Assert.Equal(": 20", Txt("xpTxt_Com"));
        Host.Press("OnNext");
        Host.Press("OnClaimLevelBonus");
        Assert.Equal(1, Play.Index("popUp_Tank3Unlock"));
        Assert.True(GameData.IsTankUnlock(3));
    }

    // The last wave ending with every enemy already dead completes the level at once.
    [Fact]
    public void Rules_Job17_CompleteWhenLastWaveEndsWithNoneLeft()
    {
        Play.ToLevel(1);
        Host.Press("helpPageClose");
        Host.Press("helpPage2Close");
        // Runs up to 200 s in 1/30 s frames and kills every enemy each frame, so none is alive
        // when the last wave ends. It closes the go hint when shown and taps go whenever no wave
        // is spawning.
        for (int f = 0; f < 30 * 200 && !GM.isAiFinishedSpawn; f++)
        {
            Kill();
            Host.Wait(1 / 30f);
            if (Play.Index("helpGoPage") == 1) Host.Press("helpGoPageClose");
            if (!AI.startSpawn && !GM.isAiFinishedSpawn) Host.Tap("waveGos0");
        }
        Assert.True(GM.isAiFinishedSpawn);
        Assert.Empty(Alive);
        Host.Wait(0.5f);
        Assert.Equal(1, Play.Index("levelCompletePanel"));
    }

    // The go bonus falls by how early the tap comes, times the level: 120, 100, 80, 50, then none.
    [Fact]
    public void Rules_Job09_GoBonusByHowEarly()
    {
        Play.ToLevel(3);
        // Level 3 triples the base bonus: a tap at 3 s gives 100 × 3 = 300, at 5 s 80 × 3 = 240,
        // at 7 s 50 × 3 = 150, and at 9 s nothing.
        foreach (var (after, bonus) in new[] { (3f, 300), (5f, 240), (7f, 150), (9f, 0) })
        {
            WaveEnd();
            int gems = Gems;
            Host.Wait(after);
            Host.Tap("waveGos0");
            Assert.Equal(gems + bonus, Gems);
        }
    }
}
