/*
 * Runs the ad canvas, which shows one panel at a time: the big ad, the banner, the exit page, the
 * second exit page or the more-games list. Each Show method first checks readiness flags from the
 * sibling BigAd2017, SmallAd2017 and JMoreGameList components, and the nonzero int switches on
 * this class. It then calls HideAllToShow to clear every panel and the banner, and turns on its
 * own panel, the canvas and the ad camera. HideAll closes everything and clears isShowing after a
 * short delay. Other code reaches this component through the static instance.
 */
using UnityEngine;

public class JAdsHandler : MonoBehaviour {
    public Canvas canvas_Ads;
    public static JAdsHandler instance;
    private BigAd2017 _bigAd2017;
    private SmallAd2017 _smallAd2017;
    private JMoreGameList _moreGameList;
    [HideInInspector]
    public bool isShowing;
    [HideInInspector]
    public int showBanner;
    [HideInInspector]
    public int showExit;
    public GameObject exitPage;
    public GameObject bigAd;
    public GameObject smallAd;
    public GameObject camera_Ads;
    public GameObject exitpage2;
    public GameObject[] moreGameContent;
    private string JPlusState;
    [HideInInspector]
    public int showMoreGames;
    public GameObject[] exitPageInfoContent;
    public string closeUrl;
    public int noOfTimeClose;

    /// <summary>
    /// The GetComponent calls only search this GameObject, so BigAd2017, SmallAd2017 and
    /// JMoreGameList must be attached alongside this component.
    /// </summary>
    void Awake() {
        instance = this;
        _bigAd2017 = GetComponent<BigAd2017>();
        _smallAd2017 = GetComponent<SmallAd2017>();
        _moreGameList = GetComponent<JMoreGameList>();
    }

    void Start() {
    }

    void CheckJPlusState() {
        JPlusState = string.Empty;
    }

    void HideGPlus() {
    }

    public void ShowExitPage() {
        // A zero showExit turns the exit page off, and so does an exit picture that JMoreGameList
        // has not yet set up.
        if (!_moreGameList.isExitPicReady || showExit == 0)
            return;
        HideAllToShow();
        exitPage.SetActive(true);
        canvas_Ads.enabled = true;
        camera_Ads.SetActive(true);
        isShowing = true;
        // Cancelling a reset still pending from an earlier HideAll keeps isShowing true while this
        // panel is on screen.
        CancelInvoke("ResetIsShowing");
    }

    public void ShowExitPage2() {
        if (!_moreGameList.isMoreGameReady || showMoreGames == 0)
            return;
        HideAllToShow();
        exitpage2.SetActive(true);
        canvas_Ads.enabled = true;
        camera_Ads.SetActive(true);
        isShowing = true;
        CancelInvoke("ResetIsShowing");
    }

    void HideBanner() {
        if (JAdController.instance) {
            JAdController.instance.HideBanner();
        }
    }

    //---------------------BigAd2017 -------------------------
    public void ShowCBigAds() {
        if (!_bigAd2017.canShow)
            return;
        // Users who bought no-ads never see the big ad, even when BigAd2017 reports that it can
        // show.
        if (JAdController.IsNoAdsPurchased())
            return;
        HideAllToShow();
        _bigAd2017.ShowBigAd();
        bigAd.SetActive(true);
        canvas_Ads.enabled = true;
        camera_Ads.SetActive(true);
        isShowing = true;
        CancelInvoke("ResetIsShowing");
    }

    public void HideAll() {
        CheckJPlusState();
        HideMoreGame();
        smallAd.SetActive(false);
        _smallAd2017.DeTween();
        bigAd.SetActive(false);
        exitPage.SetActive(false);
        camera_Ads.SetActive(false);
        canvas_Ads.enabled = false;
        // isShowing stays true for a quarter second after the canvas is hidden, so a tap in that
        // window is still treated as landing on the ad; a panel shown meanwhile cancels the reset.
        Invoke("ResetIsShowing", 0.25f);
    }

    void ResetIsShowing() {
        isShowing = false;
    }

    /// <summary>
    /// Clears the screen before a panel is shown. Unlike HideAll, it also hides the banner and the
    /// second exit page, and it leaves isShowing alone.
    /// </summary>
    public void HideAllToShow() {
        HideBanner();
        HideMoreGame();
        smallAd.SetActive(false);
        bigAd.SetActive(false);
        exitPage.SetActive(false);
        exitpage2.SetActive(false);
        camera_Ads.SetActive(false);
        canvas_Ads.enabled = false;
        HideGPlus();
    }

    public void HideMoreGame() {
        for (int i = 0; i < moreGameContent.Length; i++) {
            moreGameContent[i].SetActive(false);
        }
    }

    public void OpenAppStore() {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=mellanex");
    }

    public void OnShowInfoExitPage() {
        // The first element decides the new state for all of them, so the array needs at least one
        // entry.
        if (exitPageInfoContent[0].gameObject.activeInHierarchy) {
            SetInfoContentVisibilityTo(false);
        } else {
            SetInfoContentVisibilityTo(true);
        }
    }

    void SetInfoContentVisibilityTo(bool val) {
        foreach (GameObject go in exitPageInfoContent) {
            go.SetActive(val);
        }
    }

    //--------------------------------------------------
    public void ShowMoreGame() {
        // When the more-games list has not loaded or is switched off, the developer store page
        // opens in its place.
        if (!_moreGameList.isMoreGameReady || showMoreGames == 0) {
            Application.OpenURL("https://play.google.com/store/apps/developer?id=mellanex");
            return;
        }
        HideAllToShow();
        for (int i = 0; i < moreGameContent.Length; i++) {
            moreGameContent[i].SetActive(true);
        }
        canvas_Ads.enabled = true;
        camera_Ads.SetActive(true);
        isShowing = true;
        CancelInvoke("ResetIsShowing");
    }

    public void ShowCBannerAds() {
        if (!_smallAd2017.canShow || showBanner == 0)
            return;
        if (JAdController.IsNoAdsPurchased())
            return;
        // Unlike the full-screen panels, the banner path does not set isShowing.
        HideAllToShow();
        smallAd.SetActive(true);
        canvas_Ads.enabled = true;
        camera_Ads.SetActive(true);
    }

    public void OnCloseBigAd() {
        // The first close is spent on opening closeUrl while the ad is clickable. For example,
        // with noOfTimeClose at 0 and canclickable true, the tap opens the URL and the count
        // becomes 1. The next tap falls through to HideAll.
        if (noOfTimeClose < 1 && _bigAd2017.canclickable) {
            noOfTimeClose++;
            OpenUrl(closeUrl);
        } else {
            HideAll();
        }
    }

    void OpenUrl(string _url) {
        Application.OpenURL(_url);
    }

    public void ChangePositionOfCBanner(string type) {
        // Both recognised types put the banner picture at (115, -47), and any other string leaves
        // it where it is.
        switch (type) {
            case "Fail":
                _smallAd2017.adPic.GetComponent<RectTransform>().anchoredPosition = new Vector3(115, -47, 0);
                break;
            case "Com":
                _smallAd2017.adPic.GetComponent<RectTransform>().anchoredPosition = new Vector3(115, -47, 0);
                break;
        }
    }
}
