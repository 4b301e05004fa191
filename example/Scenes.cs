// The scenes, built in code as the engine would load them: Splash (with the ads object), Menu and
// InGame (in InGame.cs), and the two Resources prefabs. Every object that a script field references
// is named after that field (array elements add their index); a button that calls a method through
// no field of its own is named after that method; a popup's close button is its name + "Close".
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builders are stored by scene name and run when that scene loads. The resources "Click" and
    /// "Exploid" are each a bare object holding one AudioSource.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Splash", BuildSplash);
        Engine.RegisterScene("Menu", BuildMenu);
        Engine.RegisterScene("InGame", BuildInGame);
        foreach (var path in new[] { "Click", "Exploid" })
        {
            // These resource objects are made directly, with no parent and no position set.
            var o = new GameObject(path);
            Sound(o);
            Engine.RegisterResource(path, o);
        }
    }

    // ---- helpers ----

    static Sprite Blank(string name = "blank")
    {
        // A 1×1 texture with a full rect and a centre pivot. The name is what ShowOne prints as
        // the sprite.
        var s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(.5f, .5f));
        s.name = name;
        return s;
    }

    /// <summary>
    /// With ui set, the RectTransform is added at creation, so UI components can go on the object.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool ui = false)
    {
        var o = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null) o.transform.SetParent(parent.transform);
        // The position is set after parenting, so x, y and z are local to the parent; with no
        // parent they are world coordinates.
        o.transform.localPosition = new Vector3(x, y, z);
        return o;
    }

    static GameObject UI(string name, GameObject parent, float x = 0, float y = 0) => Obj(name, parent, x, y, 0, true);

    /// <summary>
    /// Returns the same object, so it can wrap a creation call inline.
    /// </summary>
    static GameObject Off(GameObject o) { o.SetActive(false); return o; }

    /// <summary>
    /// Each source gets its own empty AudioClip; the source is returned so callers can store it in
    /// a field.
    /// </summary>
    static AudioSource Sound(GameObject o) { var s = o.AddComponent<AudioSource>(); s.clip = new AudioClip(); return s; }

    static SpriteRenderer Sprite2D(GameObject o) { var r = o.AddComponent<SpriteRenderer>(); r.sprite = Blank(); return r; }

    static Image Img(string name, GameObject parent, float x = 0, float y = 0)
    {
        var i = UI(name, parent, x, y).AddComponent<Image>();
        i.sprite = Blank();
        return i;
    }

    /// <summary>
    /// The default text is "". ShowOne then prints text "", while Show skips empty texts.
    /// </summary>
    static Text Txt(string name, GameObject parent, string text = "")
    {
        var t = UI(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    // A UI button (Image + Button); a null action leaves the listeners to the scripts.
    static GameObject Btn(string name, GameObject parent, Action action)
    {
        var o = Img(name, parent).gameObject;
        var b = o.AddComponent<Button>();
        // With a null action no listener is added, so Press still finds the Button, but invoking
        // it does nothing here.
        if (action != null) b.onClick.AddListener(() => action());
        return o;
    }

    /// <summary>
    /// A Button with no listener; only its Image is returned, for scripts that set pictures and
    /// listeners themselves.
    /// </summary>
    static Image Pic(string name, GameObject parent) => Btn(name, parent, null).GetComponent<Image>();

    // A panel or popup that the scripts animate through the Animator's "Index" (1 in, 0 out).
    static GameObject Panel(string name, GameObject parent)
    {
        // The Animator's Index is left unset, so show lists the panel as in only once a script
        // sets it to 1.
        var o = Img(name, parent).gameObject;
        o.AddComponent<Animator>();
        return o;
    }

    /// <summary>
    /// The close lambda captures the popup it belongs to, so one delegate such as hide can serve
    /// many popups.
    /// </summary>
    static GameObject Popup(string name, GameObject parent, Action<GameObject> close)
    {
        var o = Panel(name, parent);
        Btn(name + "Close", o, () => close(o));
        return o;
    }

    // A page that the scripts show with SetActive: its Animator stays at 1, so `show` lists it
    // whenever it is active.
    static GameObject Page(string name, GameObject parent, bool ui = true)
    {
        // A UI page sits at local z 0; a world page sits at z -5, between the camera at -10 and
        // the world at 0.
        var o = Off(Obj(name, parent, 0, 0, ui ? 0 : -5, ui));
        o.AddComponent<Animator>().SetInteger("Index", 1);
        return o;
    }

    static void Camera()
    {
        // The camera is at z -10 and tagged MainCamera, which is what lets Camera.main, used by
        // Host's taps, find it.
        var c = Obj("Main Camera", null, 0, 0, -10);
        c.tag = "MainCamera";
        c.AddComponent<Camera>();
    }

    static GameObject Canvas()
    {
        var c = UI("Canvas", null);
        c.AddComponent<Canvas>();
        return c;
    }

    // ---- Splash ----

    static void BuildSplash()
    {
        Camera();
        var splash = Obj("SplashLoader");
        // The background GUITexture is a child of the loader, with a 1×1 texture.
        var bg = Obj("bg", splash).AddComponent<GUITexture>();
        bg.texture = new Texture2D(1, 1);
        splash.AddComponent<SplashLoader>().bg = bg;
        BuildAds();
    }

    // The ads object: every integration script, and the house ads' UI as its children.
    static void BuildAds()
    {
        // All the integration scripts share this one object.
        var ads = Obj("Ads");
        ads.AddComponent<JAdController>();
        var calls = ads.AddComponent<JAllCalls>();
        var h = ads.AddComponent<JAdsHandler>();
        var big = ads.AddComponent<BigAd2017>();
        var small = ads.AddComponent<SmallAd2017>();
        var mg = ads.AddComponent<JMoreGameList>();
        ads.AddComponent<JHeyZap>();
        ads.AddComponent<JUnityAds>();
        ads.AddComponent<JGameServices>();
        ads.AddComponent<JFacebook>();
        ads.AddComponent<JFirebaseAnalytics>();
        ads.AddComponent<JInApp>();
        var note = ads.AddComponent<JNotification>();
        h.closeUrl = "https://play.google.com/store/apps/developer?id=mellanex";

        // The ads canvas starts disabled and the ads camera starts inactive.
        var canvas = UI("canvas_Ads", ads);
        h.canvas_Ads = canvas.AddComponent<Canvas>();
        h.canvas_Ads.enabled = false;
        h.camera_Ads = Off(Obj("camera_Ads", ads, 0, 0, -10));
        h.camera_Ads.AddComponent<Camera>();

        h.bigAd = Page("bigAd", canvas);
        big.bigAdPic = Pic("bigAdPic", h.bigAd);
        Btn("OnCloseBigAd", h.bigAd, h.OnCloseBigAd);

        h.smallAd = Page("smallAd", canvas);
        small.adPic = Pic("adPic", h.smallAd);

        h.exitPage = Page("exitPage", canvas);
        mg.exitSprite = Pic("exitSprite", h.exitPage);
        mg.featureSprite = Pic("featureSprite", h.exitPage);
        // The info content is one hidden text inside the exit page.
        h.exitPageInfoContent = new[] { Off(Txt("exitPageInfoContent0", h.exitPage, "More free games from us").gameObject) };
        Btn("OnShowInfoExitPage", h.exitPage, h.OnShowInfoExitPage);

        h.exitpage2 = Page("exitpage2", canvas);
        mg.exitPics = new Image[4];
        mg.downloadPics = new Image[4];
        // Four exit and download picture buttons, each pair sharing an index.
        for (int i = 0; i < 4; i++)
        {
            mg.exitPics[i] = Pic("exitPics" + i, h.exitpage2);
            mg.downloadPics[i] = Pic("downloadPics" + i, h.exitpage2);
        }

        // The more-games panel: the scroller, the parent of the entries, the entry template (its
        // child holds the Image and Button) and the texture holder whose parent takes the downloads.
        var more = Page("moreGameContent0", canvas);
        h.moreGameContent = new[] { more };
        mg.ContentScorller = UI("ContentScorller", more);
        mg.ParentObj = UI("ParentObj", more);
        mg.MObj = Off(UI("MObj", mg.ParentObj));
        // The entry's Image and Button live on this Pic child, not on MObj itself, which is why
        // Press falls back to looking in children.
        Pic("Pic", mg.MObj);
        mg.GuiTextuerHolder = Off(UI("GuiTextuerHolder", more));
        mg.GuiTextuerHolder.AddComponent<GUITexture>();
        // The panel's close button calls HideAll.
        Btn("moreGameContent0Close", more, h.HideAll);

        // Plain buttons for the facade methods that no screen calls.
        var row = UI("Services", ads);
        // Each button goes under Services and is named after its call, so press NAME reaches it.
        void F(string name, Action a) => Btn(name, row, a);
        F("SignInGoogle", calls.SignInGoogle);
        F("SignOutGoogle", calls.SignOutGoogle);
        // The button logs the returned value, since the call itself shows nothing.
        F("IsConnectedWithGoogle", () => Debug.Log("IsConnectedWithGoogle " + calls.IsConnectedWithGoogle()));
        F("SubmitScore", () => calls.SubmitScore(100));
        F("UnlockAchivments", () => calls.UnlockAchivments(1));
        F("ResetAllAchivements", calls.ResetAllAchivements);
        F("ShowLeaderboard", calls.ShowLeaderboard);
        F("ShowAchivements", calls.ShowAchivements);
        F("ShowGPlus", calls.ShowGPlus);
        F("HideGPlus", calls.HideGPlus);
        F("InitFacebook", calls.InitFacebook);
        F("SignInFacebook", calls.SignInFacebook);
        F("SignOutFacebook", calls.SignOutFacebook);
        F("GetUserData", calls.GetUserData);
        F("LoadFriendsApps", calls.LoadFriendsApps);
        F("GetFriendList", calls.GetFriendList);
        F("SendAnalyticsUserAt", () => calls.SendAnalyticsUserAt("Menu"));
        F("CancleLastNotification", note.CancleLastNotification);
        F("CancleAllNotification", note.CancleAllNotification);
        F("ToastMessage", () => note.ToastMessage("Hello"));
        F("ShowNotificationPopUp", note.ShowNotificationPopUp);
    }

    // ---- Menu ----

    static void BuildMenu()
    {
        Camera();
        var root = Canvas();
        var go = Obj("Menu");
        Sound(go);
        var m = go.AddComponent<Menu>();
        // Naming these sprites "off" and "on" is what makes show report the toggles' state.
        m.offSprite = Blank("off");
        m.onSprite = Blank("on");

        m.Title = Panel("Title", root);
        // The bottom menu is moved 450 canvas units down.
        var bottom = m.bottom_Menu = UI("bottom_Menu", root, 0, -450);
        Btn("PlayAtMenu", bottom, m.PlayAtMenu);
        Btn("OnSettingClick", bottom, m.OnSettingClick);
        Btn("OnMoreGame", bottom, m.OnMoreGame);
        Btn("OnRate", bottom, m.OnRate);
        Btn("OnShare", bottom, m.OnShare);
        Btn("OnLeadBoard", bottom, m.OnLeadBoard);
        Btn("OnAch", bottom, m.OnAch);
        Btn("OnLikeFB", bottom, m.OnLikeFB);
        m.noAdsButton = Btn("noAdsButton", bottom, m.OnNoAdsPurchase);
        // The exit panel's close button calls HandleBackEvent too.
        Btn("HandleBackEvent", root, m.HandleBackEvent);

        var ls = m.levelSelectionPanel = Panel("levelSelectionPanel", root);
        m.preLevelBtn = Btn("preLevelBtn", ls, m.OnPreLevel);
        m.nexLevelBtn = Btn("nexLevelBtn", ls, m.OnNextLevel);
        m.fightBtn = Btn("fightBtn", ls, m.OnFight);
        m.levelLockBtn = Btn("levelLockBtn", ls, m.OnUnlockLevel);
        m.levelText = Txt("levelText", ls);
        // Sixteen hidden level images, one per level handler in InGame.
        m.levelObj = new GameObject[16];
        for (int i = 0; i < 16; i++) m.levelObj[i] = Off(Img("levelObj" + i, ls).gameObject);

        var st = m.settingPanel = Panel("settingPanel", root);
        m.difficultiesImage = new Image[4];
        // Difficulty 0 is a hidden plain image; 1 to 3 are buttons, with d copied so each lambda
        // keeps its own value.
        m.difficultiesImage[0] = Off(Img("difficultiesImage0", st).gameObject).GetComponent<Image>();
        for (int i = 1; i < 4; i++)
        {
            int d = i;
            m.difficultiesImage[i] = Btn("difficultiesImage" + i, st, () => m.SwitchDifficulty(d)).GetComponent<Image>();
        }
        // The variable is declared first so the lambda can refer to the component added after Btn
        // returns; it is only read on click.
        MusicOnOff music = null;
        music = Btn("Music", st, () => music.SwitchMusic()).AddComponent<MusicOnOff>();
        music.onTexture = m.onSprite;
        music.OffTexture = m.offSprite;
        SoundOnOff sound = null;
        sound = Btn("Sound", st, () => sound.SwitchSound()).AddComponent<SoundOnOff>();
        sound.onTexture = m.onSprite;
        sound.OffTexture = m.offSprite;
        NotificationOnOff notif = null;
        notif = Btn("Notification", st, () => notif.SwitchNotification()).AddComponent<NotificationOnOff>();
        notif.onTexture = m.onSprite;
        notif.OffTexture = m.offSprite;

        m.exitPanel = Panel("exitPanel", root);
        Btn("OnYesToExitGame", m.exitPanel, m.OnYesToExitGame);
        Btn("exitPanelClose", m.exitPanel, m.HandleBackEvent);

        m.fadeObjPopUp = Off(Img("fadeObjPopUp", root).gameObject);
        m.loadingObj = Off(UI("loadingObj", root));
        m.loadingTxt = Txt("loadingTxt", m.loadingObj);
        m.loadingMsgText = Txt("loadingMsgText", m.loadingObj);

        // Both messages close through m.HidePopUp.
        m.msg_successfullyUnlockLevel = Popup("msg_successfullyUnlockLevel", root, m.HidePopUp);
        m.msg_itsLock = Popup("msg_itsLock", root, m.HidePopUp);
        // This button lives inside msg_itsLock, so it is reachable only while that popup is
        // active.
        Btn("WatchToUnlockLevel", m.msg_itsLock, m.WatchToUnlockLevel);
    }
}
