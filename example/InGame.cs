// The InGame scene. World layout (camera at the origin, orthographic size 5: x in [-8.9, 8.9],
// y in [-5, 5]): two paths from spawn points at the left edge join at (-3, 0) and end at (6.3, 0),
// one unit before the generator; six slots 1.1 to 1.8 units from the paths. The world roots
// (parentObj, the level handlers) all sit at the origin with unit scale, so the local positions
// that the scripts copy (spawn point → enemy, slot → tank) mean the same everywhere.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Six slot positions, local to each level handler. Each one becomes an allTankSlot child with
    /// a TankSlot, and the array's length sets the size of allTankSlot.
    /// </summary>
    static readonly Vector2[] slots = { new Vector2(-6, 0.8f), new Vector2(-6, -0.8f), new Vector2(-1, 1.5f),
        new Vector2(-1, -1.5f), new Vector2(3, 1.1f), new Vector2(3, -1.8f) };
    /// <summary>
    /// Each row starts with a spawn point and continues with its waypoints. Element 0 becomes
    /// _SpawnPoint and the rest become _path0.._path2. Both rows end on the same two points, so
    /// they merge at (-3, 0).
    /// </summary>
    static readonly Vector2[][] paths = {
        new[] { new Vector2(-9.5f, 2.5f), new Vector2(-3, 2.5f), new Vector2(-3, 0), new Vector2(6.3f, 0) },
        new[] { new Vector2(-9.5f, -2.5f), new Vector2(-3, -2.5f), new Vector2(-3, 0), new Vector2(6.3f, 0) } };

    // A button in the world: FingureController raycasts it (tag Button) and its _Button sends
    // `method` to the target.
    static GameObject WorldBtn(string name, GameObject parent, float x, float y, float z, GameObject target, string method)
    {
        // With a null parent the button sits at the world root, so x, y and z are world
        // coordinates.
        var o = Obj(name, parent, x, y, z);
        o.tag = "Button";
        Sprite2D(o);
        // The 0.8 by 0.8 box is the area a raycast can hit; without a collider the button could
        // not be tapped.
        o.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        // The method is given by name as a string, so it has to match a public method on the
        // target exactly.
        var b = o.AddComponent<_Button>();
        b.target = target;
        b.methodName = method;
        return o;
    }

    // A label child, so that `show` tells what the button is.
    static GameObject Label(GameObject o, string text)
    {
        // A UI object (one with a RectTransform) gets a UI Text child. Any other object gets a
        // TextMesh half a unit above it. The object itself is returned so the call can wrap Btn or
        // WorldBtn inline.
        if (o.GetComponent<RectTransform>() != null) Txt(o.name + "Txt", o, text);
        else Obj(o.name + "Txt", o, 0, 0.5f).AddComponent<TextMesh>().text = text;
        return o;
    }

    // The health handler child with its bar, hidden until a hit.
    static HealthHandler Health(GameObject owner)
    {
        // The handler is a child 0.6 units above its owner and is named _healthHandler whatever
        // the owner is.
        var o = Obj("_healthHandler", owner, 0, 0.6f);
        var h = o.AddComponent<HealthHandler>();
        // The bar is a child of the handler object, so it is hidden and shown together with it.
        h.healthBar = Obj("healthBar", o);
        Sprite2D(h.healthBar);
        // The handler object starts inactive. Show still lists the health, because it tests its
        // parent's active state, not the handler's.
        Off(o);
        return h;
    }

    /// <summary>
    /// This is the builder registered for "InGame". It makes the camera, canvas, world roots and
    /// managers, then fills the GameManager, AISpawnHandler and level fields from the templates
    /// made below.
    /// </summary>
    static void BuildInGame()
    {
        Camera();
        var canvas = Canvas();
        var parent = Obj("parentObj");
        // The spawner gets its bug templates further down; until then its array is unset.
        var spawner = Obj("AISpawnHandler").AddComponent<AISpawnHandler>();
        var go = Obj("GameManager");
        Sound(go);
        var gm = go.AddComponent<GameManager>();
        Obj("FingureController").AddComponent<FingureController>();
        // Popups whose close button only hides them share this delegate.
        Action<GameObject> hide = gm.HidePopUp;

        // parentObj is the world root that holds the explosion effects and the enemy, tank and
        // air-strike templates.
        gm.parentObj = parent;
        gm.upgradeClip = Sound(Obj("upgradeClip", go));
        gm.sellClip = Sound(Obj("sellClip", go));
        gm.repairClip = Sound(Obj("repairClip", go));
        gm.buttonClip = Sound(Obj("buttonClip", go));
        gm.waveStartClip = Sound(Obj("waveStartClip", go));
        gm.explodeClip = Sound(Obj("explodeClip", go));
        // Both explosion templates start inactive under parentObj.
        gm.explosionEffect_G = Off(Obj("explosionEffect_G", parent));
        Sprite2D(gm.explosionEffect_G);
        gm.explosionEffect_T = Off(Obj("explosionEffect_T", parent));
        Sprite2D(gm.explosionEffect_T);

        // HUD: texts, the tank and power buttons, pause and video gems (hidden on pause).
        gm.gemsTxt = Txt("gemsTxt", canvas);
        gm.currentWaveTxt = Txt("currentWaveTxt", canvas);
        // bar holds the tank and power buttons; top holds pause and video gems.
        var bar = UI("inGameContent0", canvas);
        var top = UI("inGameContent1", canvas);
        gm.inGameContent = new[] { bar, top };
        gm.tankLockBtn = new GameObject[4];
        gm.tanksUnlockBtn = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // The index is copied per iteration so each lambda keeps its own value. Capturing i
            // instead would make every button call AddTankClick(4), the value i has after the
            // loop.
            int n = i;
            gm.tanksUnlockBtn[i] = Btn("tanksUnlockBtn" + i, bar, () => gm.AddTankClick(n));
            gm.tankLockBtn[i] = Btn("tankLockBtn" + i, bar, () => gm.AddTankClick(n));
        }
        // Entry 0 of both button arrays is built but starts hidden and gets no label; only entries
        // 1 to 3 are labelled below.
        Off(gm.tanksUnlockBtn[0]);
        Off(gm.tankLockBtn[0]);
        for (int i = 1; i < 4; i++)
        {
            // The label text follows 50 + 50·i: Tank 1 shows 100 gems, Tank 2 shows 150 and Tank 3
            // shows 200. This is only the label's text.
            Label(gm.tanksUnlockBtn[i], "Tank " + i + ": " + (50 + 50 * i) + " gems");
            Label(gm.tankLockBtn[i], "Tank " + i + ": locked");
        }
        // The unlocked and locked power buttons both call OnAirForce; only their labels tell them
        // apart in show.
        gm.powerUnlockBtn = Label(Btn("powerUnlockBtn", bar, gm.OnAirForce), "Air strike: 250 gems");
        gm.powerLockBtn = Label(Btn("powerLockBtn", bar, gm.OnAirForce), "Air strike: locked");
        Btn("OnShowLevelPaused", top, gm.OnShowLevelPaused);
        Btn("OnWatchToGetGems", top, gm.OnWatchToGetGems);
        // Txt returns the Text component, so .gameObject is needed before Off and before storing
        // the object.
        gm.helpToAddTank = Off(Txt("helpToAddTank", canvas, "Tap a free slot").gameObject);
        gm.helpToAddForce = Off(Txt("helpToAddForce", canvas, "Drag the air strike and drop it").gameObject);

        // Popups.
        gm.helpPage = Popup("helpPage", canvas, p => { gm.HidePopUp(p); gm.OnHelpClose1(); });
        // The close button first hides the page, then calls OnHelpClose2, in that order.
        gm.helpPage2 = Popup("helpPage2", canvas, p => { gm.HidePopUp(p); gm.OnHelpClose2(); });
        // helpPage3 is a plain hidden text, not a popup, so it has no close button.
        gm.helpPage3 = Off(Txt("helpPage3", canvas, "Tap a tank button, then a free slot").gameObject);
        gm.helpGoPage = Popup("helpGoPage", canvas, hide);
        gm.popUp_gemsInsuff = Popup("popUp_gemsInsuff", canvas, hide);
        gm.popUp_gemsGet = Popup("popUp_gemsGet", canvas, hide);
        gm.popUp_upgradeReached = Popup("popUp_upgradeReached", canvas, hide);
        gm.popUp_IsHealthyTank = Popup("popUp_IsHealthyTank", canvas, hide);
        gm.popUp_tankisLock = Popup("popUp_tankisLock", canvas, hide);
        // All three unlock popups close by hiding themselves and then calling
        // LoadMenuByUnlockPanel.
        Action<GameObject> unlocked = p => { gm.HidePopUp(p); gm.LoadMenuByUnlockPanel(); };
        gm.popup_Tank2Unlock = Popup("popup_Tank2Unlock", canvas, unlocked);
        gm.popUp_Tank3Unlock = Popup("popUp_Tank3Unlock", canvas, unlocked);
        gm.popUp_PowerUpUnlock = Popup("popUp_PowerUpUnlock", canvas, unlocked);

        // Pages.
        gm.fadeObj = Off(Img("fadeObj", canvas).gameObject);
        // As a Page it starts inactive with Index 1, so show lists it as in exactly while it is
        // active.
        var pause = gm.levelPausePanel = Page("levelPausePanel", canvas);
        Btn("OnHidePausePage", pause, gm.OnHidePausePage);
        Btn("OnHome", pause, gm.OnHome);
        Btn("OnMoreGames", pause, gm.OnMoreGames);
        Btn("OnRate", pause, gm.OnRate);
        var fail = gm.levelFailedPanel = Panel("levelFailedPanel", canvas);
        gm.xpTxt = Txt("xpTxt", fail);
        gm.progressFillBar = Img("progressFillBar", fail);
        Btn("OnRetry", fail, gm.OnRetry);
        // A second button named OnHome exists on the pause page. Press takes the first active one
        // met in Engine.Objects, so which one fires depends on which pages are active.
        Btn("OnHome", fail, gm.OnHome);
        var done = gm.levelCompletePanel = Panel("levelCompletePanel", canvas);
        gm.stars = new GameObject[3];
        // The three stars start hidden.
        for (int i = 0; i < 3; i++) gm.stars[i] = Off(Img("stars" + i, done).gameObject);
        gm.xpTxt_Com = Txt("xpTxt_Com", done);
        Btn("OnNext", done, gm.OnNext);
        gm.levelBonusPanel = Panel("levelBonusPanel", canvas);
        gm.levelBonusTxt = Txt("levelBonusTxt", gm.levelBonusPanel);
        Btn("OnClaimLevelBonus", gm.levelBonusPanel, gm.OnClaimLevelBonus);
        // The loading text lives inside loadingObj, so it is hidden along with it.
        gm.loadingObj = Off(UI("loadingObj", canvas));
        gm.loadingTxt = Txt("loadingTxt", gm.loadingObj);

        // The upgrade page in the world; its buttons sit nearest the camera.
        var up = gm.upgradePage = Page("upgradePage", null, false);
        (string, string, float, float)[] actions = { ("OnUpgradeTank", "upgradePriceTxt", -1.5f, 0.8f),
            ("OnRepairTank", "repairPriceTxt", 1.5f, 0.8f), ("OnSellTank", "sellPriceTxt", -1.5f, -0.8f),
            ("OnCloseUpgradePage", null, 1.5f, -0.8f) };
        // Each tuple gives a method name, its price text name (or null) and a place. Buttons have
        // local z -1 on a page at z -5, which puts them at world z -6, nearer the camera at -10
        // than anything at z 0.
        foreach (var (method, price, x, y) in actions)
        {
            WorldBtn(method, up, x, y, -1, go, method);
            // The close button has no price text.
            if (price == null) continue;
            var t = Obj(price, up, x, y - 0.6f, -1).AddComponent<TextMesh>();
            // The field is chosen by method name. The final else only ever sees OnSellTank,
            // because OnCloseUpgradePage has already continued.
            if (method == "OnUpgradeTank") gm.upgradePriceTxt = t;
            else if (method == "OnRepairTank") gm.repairPriceTxt = t;
            else gm.sellPriceTxt = t;
        }
        // The gift button is a hidden world-root object at (0, 4), near the top edge of the view.
        // It sends OnWatchToGetGift to the GameManager.
        gm.giftObj = Off(Label(WorldBtn("giftObj", null, 0, 4, 0, go, "OnWatchToGetGift"), "Gift"));

        // The generator at the paths' end.
        var gen = Obj("Generator", null, 7.3f, 0);
        Sprite2D(gen);
        // The generator's health handler ends up at (7.3, 0.6). The paths stop at x 6.3, one unit
        // short of the generator.
        gen.AddComponent<GeneratorHandler>()._healthHandler = Health(gen);

        // Enemy templates: Strike_AI and AIAnimator on the root, the collider (tag Enemy, layer 8)
        // on a child.
        spawner.bug = new GameObject[8];
        // Eight enemy templates. Bug i has speed 0.6 + 0.1·i and damage 5 + 2·i, so bug0 has 0.6
        // and 5, and bug7 has 1.3 and 19.
        for (int i = 0; i < 8; i++)
        {
            var b = spawner.bug[i] = Off(Obj("bug" + i, parent));
            var an = b.AddComponent<AIAnimator>();
            an._renderer = Sprite2D(b);
            an.animationSpeed = 0.1f;
            // Frames are blank 1×1 sprites: one frame for idle and two for each of walk, attack
            // and die.
            an._idleClip = new[] { Blank() };
            an._walkClip = new[] { Blank(), Blank() };
            an._attackClip = new[] { Blank(), Blank() };
            an._dieClip = new[] { Blank(), Blank() };
            var ai = b.AddComponent<Strike_AI>();
            ai.speed = 0.6f + 0.1f * i;
            ai.damage = 5 + 2 * i;
            ai.attackDelay = 1;
            ai.attackDistance = 1.2f;
            ai._healthHandler = Health(b);
            // This collider child is the part the tanks detect: it carries the tag Enemy, sits on
            // layer 8 and is a 0.3-radius trigger.
            var col = Obj("collider", b);
            col.tag = "Enemy";
            col.layer = 8;
            var cc = col.AddComponent<CircleCollider2D>();
            cc.isTrigger = true;
            cc.radius = 0.3f;
        }

        // Tank templates: Strick_Player, its collider (tag Button) and _Button on a child of the
        // root; the child sits behind the slots (z 0.5), so a tap during a drag reaches the slot.
        gm.tanks = new GameObject[4];
        // Only indices 1 to 3 get their own tank; index 0 is filled after the loop.
        for (int i = 1; i <= 3; i++)
        {
            var root = gm.tanks[i] = Off(Obj("tanks" + i, parent));
            var t = Obj("tank", root, 0, 0, 0.5f);
            t.tag = "Button";
            Sprite2D(t);
            t.AddComponent<BoxCollider2D>().size = new Vector2(1, 1);
            var tb = t.AddComponent<_Button>();
            tb.target = go;
            tb.methodName = "OnTankClick";
            var p = t.AddComponent<Strick_Player>();
            p.attackDistance = 3;
            // 1 << 8 is 256, the mask bit for layer 8, which is set on the enemy collider children
            // above.
            p.layerMask = 1 << 8;
            p._healthHandler = Health(t);
            // rayPoint sits half a unit ahead of the tank along x.
            p.rayPoint = Obj("rayPoint", t, 0.5f, 0);
            p.upgradeSprite = new GameObject[3];
            p.weaponSource = new AudioSource[3];
            for (int k = 0; k < 3; k++)
            {
                p.upgradeSprite[k] = Obj("upgradeSprite" + k, t);
                Sprite2D(p.upgradeSprite[k]);
                p.weaponSource[k] = Sound(Obj("weaponSource" + k, t));
            }
            // Tank 1 gets one gun; tanks 2 and 3 get two each.
            p._bulleHandler = new Strick_PlayerBullet[i == 1 ? 1 : 2];
            for (int g = 0; g < p._bulleHandler.Length; g++)
            {
                // Guns are offset in y by g·0.3 − 0.15: a single gun sits at −0.15, and a pair
                // sits at −0.15 and 0.15.
                var gun = Obj("_bulleHandler" + g, t, 0.3f, g * 0.3f - 0.15f);
                var sb = p._bulleHandler[g] = gun.AddComponent<Strick_PlayerBullet>();
                sb.attackDelay = 0.4f;
                sb.damagePower = 10;
                // Each gun holds a reference back to its tank's Strick_Player.
                sb._properties = p;
                sb.bulletPoint = Obj("bulletPoint", gun, 0.4f, 0);
                // The bullet template is a hidden child of its gun, with a Rigidbody2D, a sound
                // and a 0.2-radius trigger.
                var bl = Off(Obj("bullet", gun));
                bl.AddComponent<Rigidbody2D>();
                Sound(bl);
                var bc = bl.AddComponent<CircleCollider2D>();
                bc.isTrigger = true;
                bc.radius = 0.2f;
                sb.bullet = bl.AddComponent<P_Bullet>();
                sb.bullet.bulletSpeed = 8;
            }
        }
        // Slot 0 refers to the same object as tank 1; it is not a copy.
        gm.tanks[0] = gm.tanks[1];

        // The air strike template: a RectTransform root; AirForceHandler, its trigger (off until
        // dropped) and the explosion on a child.
        var air = Off(UI("airForceObj0", parent));
        // The one air-strike template is stored as the RectTransform of the UI root.
        gm.airForceObj = new[] { air.GetComponent<RectTransform>() };
        var strike = Obj("airForce", air);
        var ah = strike.AddComponent<AirForceHandler>();
        var ac = strike.AddComponent<CircleCollider2D>();
        ac.isTrigger = true;
        ac.radius = 1.5f;
        ac.enabled = false;
        ah.effectExplosion = Off(Obj("effectExplosion", strike));
        Sprite2D(ah.effectExplosion);

        // The levels: index = level number, the same plain layout each; inactive until chosen.
        gm.levelHandler = new LevelHandler[16];
        // Sixteen level handlers, indexed by level number, all with the same layout. Each is an
        // inactive scene root at the origin with unit scale.
        for (int l = 0; l < 16; l++)
        {
            var lo = Off(Obj("levelHandler" + l));
            var lh = gm.levelHandler[l] = lo.AddComponent<LevelHandler>();
            lh.dragColor = Color.green;
            lh.occupiedColor = Color.red;
            lh.releaseColor = Color.white;
            // The ground sits at z 1, behind the slots and world buttons at z 0.
            var ground = Obj("objToParent0", lo, 0, 0, 1);
            Sprite2D(ground);
            lh.objToParent = new[] { ground };
            lh.allTankSlot = new TankSlot[slots.Length];
            for (int s = 0; s < slots.Length; s++)
            {
                var so = Obj("allTankSlot" + s, lo, slots[s].x, slots[s].y);
                so.tag = "TankSlot";
                Sprite2D(so);
                var box = so.AddComponent<BoxCollider2D>();
                box.size = new Vector2(1, 1);
                // Slot colliders start disabled, so taps do not reach a slot while its collider is
                // off.
                box.enabled = false;
                lh.allTankSlot[s] = so.AddComponent<TankSlot>();
            }
            // Each level has a single path container holding both paths.
            var pc = Obj("pathArrayEach0", lo).AddComponent<PathContainer>();
            lh.pathArrayEach = new[] { pc };
            pc.pathArray = new PathArray[paths.Length];
            // There is one Go button per path, in the same order as pathArray.
            lh.waveGos = new GameObject[paths.Length];
            for (int j = 0; j < paths.Length; j++)
            {
                var pa = pc.pathArray[j] = Obj("pathArray" + j, pc.gameObject).AddComponent<PathArray>();
                var pts = paths[j];
                pa._SpawnPoint = Obj("_SpawnPoint", pa.gameObject, pts[0].x, pts[0].y);
                pa._path = new GameObject[pts.Length - 1];
                // Starting k at 1 skips the spawn point. For path 0 this gives _path0 (-3, 2.5),
                // _path1 (-3, 0) and _path2 (6.3, 0).
                for (int k = 1; k < pts.Length; k++) pa._path[k - 1] = Obj("_path" + (k - 1), pa.gameObject, pts[k].x, pts[k].y);
                // The Go button sits at x -8.3, one unit farther from the axis than its spawn
                // point: a spawn at y 2.5 puts it at 3.5, and -2.5 puts it at -3.5. A spawn at y 0
                // would get 0.
                lh.waveGos[j] = Off(Label(WorldBtn("waveGos" + j, lo, -8.3f, pts[0].y + Math.Sign(pts[0].y), 0, go, "OnSpawnByUserClick"), "Go"));
            }
        }
    }
}
