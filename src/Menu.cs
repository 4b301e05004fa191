/*
 * Drives the main menu scene: a main page, a level picker, a settings panel, an exit confirmation
 * and pop-ups, each shown and hidden by setting an Animator integer. The currentPage string
 * records which page is open, so Escape and HandleBackEvent can animate it out and schedule the
 * previous page with Invoke after 0.25 seconds. Level browsing keeps currentLevelIndex between 1
 * and 15 and reads lock state from GameData. Fight stores the chosen level and loads the InGame
 * scene behind a loading screen. Every ad, store, share and leaderboard call goes through
 * JAllCalls.instance and is skipped when that instance is absent.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so code running in another object's Awake sees null here until the menu
    /// has started; Awake therefore applies the music setting itself.
    /// </summary>
    public static Menu instance;

    public GameObject noAdsButton;
    public GameObject Title;
    public GameObject bottom_Menu;

    //Level Selection
    public GameObject levelSelectionPanel;
    public GameObject preLevelBtn;
    public GameObject nexLevelBtn;
    public GameObject fightBtn;
    public GameObject levelLockBtn;
    public GameObject[] levelObj;
    public Text levelText;

    //SettingPanel
    public Image[] difficultiesImage;
    public Sprite offSprite;
    public Sprite onSprite;
    public GameObject settingPanel;

    //ExitPanel
    public GameObject exitPanel;
    //pop-up
    public GameObject fadeObjPopUp;

    //Loading
    public GameObject loadingObj;
    public Text loadingTxt;
    public Text loadingMsgText;

    /// <summary>
    /// Holds Menu, LevelSelection, Settings or Exit; these strings must match the cases in
    /// HandleBackEvent, or Back does nothing on that page.
    /// </summary>
    string currentPage;
    /// <summary>
    /// The pop-up now open, or null; Back closes it before touching any page. Only one is tracked,
    /// so a second ShowPopUp replaces the reference.
    /// </summary>
    GameObject currentPopUp;

    public GameObject msg_successfullyUnlockLevel;
    public GameObject msg_itsLock;


    //Various Variables
    int currentLevelIndex = 1;
    /// <summary>
    /// Remembers why a reward video was requested, so OnCallBackVideo knows what to grant.
    /// </summary>
    string rewardType = string.Empty;
    /// <summary>
    /// Static, so the count survives scene reloads; ShowAdvanceAd uses it to show the big ad only
    /// on the first menu showing.
    /// </summary>
    public static int adsToShow = 0;

    private void Awake()
    {
        SwitchDifficulty(GameData.GetDifficulty());
        CheckBgMusic();
    }

    /// <summary>
    /// Enables this object's AudioSource exactly when the music preference is on; MusicOnOff calls
    /// this after each toggle.
    /// </summary>
    public void CheckBgMusic()
    {
        if (!MusicOnOff.IsMusic())
            GetComponent<AudioSource>().enabled = false;
        else GetComponent<AudioSource>().enabled = true;
    }

    void Start()
    {
        HideBanner();
        HideGPlus();
        instance = this;
        // A ComeFrom value of Com opens straight onto level selection instead of the main page;
        // the value is cleared at the end of Start, so the next visit shows the main page.
        if (GameData.GetComeFrom() == "Com") TweenLevelSelection();
        else TweenMenu();
        currentLevelIndex = GameData.GetLevel();
        CheckLevelsLock();
        SetStoreStuff();
        GameData.SetComeFrom(string.Empty);
    }

    /// <summary>
    /// Hides the no-ads purchase button once ads are reported disabled.
    /// </summary>
    void SetStoreStuff()
    {
        if (JAllCalls.instance && JAllCalls.instance.IsAdsDisable())
        {
            noAdsButton.SetActive(false);
        }
    }

    #region Menu
    void TweenMenu()
    {
        ShowAdvanceAd();
        currentPage = "Menu";
        // Slides the bottom menu to local y 0 after a one-second delay; DeTweenMenu sends it back
        // to -450.
        iTween.MoveTo(bottom_Menu.gameObject, iTween.Hash("y", 0, "islocal", true, "time", 0.5, "delay", 1, "easetype", iTween.EaseType.spring));
        AnimateIn(Title);
    }

    void DeTweenMenu()
    {
        iTween.MoveTo(bottom_Menu.gameObject, iTween.Hash("y", -450, "islocal", true, "time", 0.3, "delay", 0, "easetype", iTween.EaseType.spring));
        AnimateOut(Title);
    }

    public void PlayAtMenu()
    {
        OnClick();
        DeTweenMenu();
        // The 0.25 second Invoke lets the outgoing animation start before the level picker
        // animates in; every page change uses the same delay.
        Invoke("TweenLevelSelection", 0.25f);
    }
    #endregion

    #region LevelSelection
    void TweenLevelSelection()
    {
        ShowAdsAt("levelsel", 1, 1);
        currentPage = "LevelSelection";
        AnimateIn(levelSelectionPanel);
    }

    void DeTweenLevelSelection()
    {
        AnimateOut(levelSelectionPanel);
    }

    public void OnNextLevel()
    {
        OnClick();
        if (currentLevelIndex < 15)
        {
            currentLevelIndex++;
            CheckLevelsLock();
        }
    }

    public void OnPreLevel()
    {
        OnClick();
        if (currentLevelIndex > 1)
        {
            currentLevelIndex--;
            CheckLevelsLock();
        }
    }

    void DisableAllLevels()
    {
        foreach (var item in levelObj)
        {
            item.SetActive(false);
        }
    }

    /// <summary>
    /// Refreshes the picker for currentLevelIndex: Previous is hidden at level 1 and Next at 15,
    /// only the matching levelObj entry is shown, and Fight appears for an unlocked level while the
    /// lock button appears otherwise. levelObj is indexed by level number, so it needs entries up
    /// to index 15; index 0 is only ever hidden.
    /// </summary>
    void CheckLevelsLock()
    {
        preLevelBtn.SetActive(true);
        nexLevelBtn.SetActive(true);
        if (currentLevelIndex == 1) preLevelBtn.SetActive(false);
        if (currentLevelIndex >= 15) nexLevelBtn.SetActive(false);
        levelText.text = "Level " + currentLevelIndex;
        DisableAllLevels();
        levelObj[currentLevelIndex].SetActive(true);

        fightBtn.SetActive(false);
        levelLockBtn.SetActive(false);
        if (GameData.IsLevelUnlock(currentLevelIndex))//Level Unlock
        {
            fightBtn.SetActive(true);//Fight
        }
        else
        {
            levelLockBtn.SetActive(true);//Its Lock
        }
    }

    public void OnFight()
    {
        OnClick();
        // Checked again here, so a locked level cannot start even if Fight is invoked.
        if (!GameData.IsLevelUnlock(currentLevelIndex)) return;
        DeTweenLevelSelection();
        GameData.SetLevel(currentLevelIndex);
        StartCoroutine(LoadGame());
    }

    public void OnUnlockLevel()
    {
        ShowPopUp(msg_itsLock);
    }

    /// <summary>
    /// Closes the lock pop-up and requests a reward video; the unlock itself happens later in
    /// OnCallBackVideo.
    /// </summary>
    public void WatchToUnlockLevel()
    {
        HidePopUp(msg_itsLock);
        rewardType = "Level";
        ShowRewardVideo();
    }
    #endregion

    #region Settings
    /// <summary>
    /// The difficulty number indexes difficultiesImage directly; entries from index 1 are set to
    /// offSprite before the chosen one gets onSprite, and the choice is then stored.
    /// </summary>
    public void SwitchDifficulty(int no)
    {
        for (int i = 1; i < difficultiesImage.Length; i++)
        {
            difficultiesImage[i].sprite = offSprite;
        }
        difficultiesImage[no].sprite = onSprite;
        GameData.SetDifficulty(no);
    }

    void TweenSettingPanel()
    {
        ShowAdsAt("storepage", 1, 1);
        fadeObjPopUp.SetActive(true);
        currentPage = "Settings";
        AnimateIn(settingPanel);
    }

    void DeTweenSettingPanel()
    {
        fadeObjPopUp.SetActive(false);
        AnimateOut(settingPanel);
    }

    public void OnSettingClick()
    {
        OnClick();
        DeTweenMenu();
        Invoke("TweenSettingPanel", 0.25f);
    }
    #endregion

    #region ExitPanel
    
    void TweenExitPage()
    {
        if (JAllCalls.instance) JAllCalls.instance.ShowExitPage();
        fadeObjPopUp.SetActive(true);
        currentPage = "Exit";
        AnimateIn(exitPanel);
    }

    void DeTweenExitPage()
    {
        if (JAllCalls.instance) JAllCalls.instance.HideAll();
        fadeObjPopUp.SetActive(false);
        AnimateOut(exitPanel);
    }

    public void OnYesToExitGame()
    {
        OnClick();
        Application.Quit();
    }
    #endregion

    #region Looding
    /// <summary>
    /// Shows LOADING followed by 0 to 4 dots, 0.1 s per step, then starts a fresh copy of itself,
    /// so it keeps cycling until the scene is replaced.
    /// </summary>
    IEnumerator AnimateText()
    {
        string dots = ".....";
        for (int i = 0; i < dots.Length; i++)
        {
            loadingTxt.text = "LOADING" + dots.Substring(0, i);
            yield return new WaitForSeconds(0.1f);
        }
        StartCoroutine(AnimateText());
    }
    /// <summary>
    /// Shows the loading overlay with a random tip, waits three seconds and then loads the InGame
    /// scene; the banner and GPlus calls are made before the wait.
    /// </summary>
    IEnumerator LoadGame()
    {
        ShowBanner();
        ShowGPlus();
        loadingObj.SetActive(true);
        loadingMsgText.text = GetMessageForLoading();
        StartCoroutine(AnimateText());
        yield return new WaitForSeconds(3);
        SceneManager.LoadScene("InGame");
    }

    string GetMessageForLoading()
    {
        string temp = string.Empty;
        // Random.Range with ints excludes the upper bound, so the result is 0, 1 or 2 and one of
        // the three tips is picked.
        switch (Random.Range(0, 3))
        {
            case 0: temp = "Click on tank to upgrade, repair or sell"; break;
            case 1: temp = "Heavy weapon is great against stronger enemies, but has slow reload"; break;
            case 2: temp = "Keep a good balance between light and heavy weapons, and you’ll protect the base"; break;
            default: break;

        }
        return temp;
    }
    #endregion

    #region Various Functions
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HandleBackEvent();
        }
    }

    /// <summary>
    /// An open pop-up closes first and nothing else happens. Otherwise the current page animates
    /// out and its parent page is scheduled; from the main page, Back leads to the exit
    /// confirmation.
    /// </summary>
    public void HandleBackEvent()
    {
        OnClick();
        if (currentPopUp)
        {
            HidePopUp(currentPopUp);
            return;
        }
        switch (currentPage)
        {
            case "Exit": DeTweenExitPage(); Invoke("TweenMenu", 0.25f); break;
            case "Menu": DeTweenMenu(); Invoke("TweenExitPage", 0.25f); break;
            case "LevelSelection": DeTweenLevelSelection(); Invoke("TweenMenu", 0.25f); break;
            case "Settings": DeTweenSettingPanel(); Invoke("TweenMenu", 0.25f); break;
        }
    }

    /// <summary>
    /// Pages and pop-ups each need an Animator with an integer parameter named Index: 1 plays them
    /// in, 0 plays them out.
    /// </summary>
    public void AnimateIn(GameObject obj)
    {
        obj.GetComponent<Animator>().SetInteger("Index", 1);
    }
    public void AnimateOut(GameObject obj)
    {
        obj.GetComponent<Animator>().SetInteger("Index", 0);
    }
    /// <summary>
    /// Records the pop-up for Back handling and shows the shared fade backdrop behind it.
    /// </summary>
    public void ShowPopUp(GameObject obj)
    {
        if(JAllCalls.instance)
            JAllCalls.instance.ShowExitPage2();
        currentPopUp = obj;
        fadeObjPopUp.SetActive(true);
        AnimateIn(obj);
    }
    public void HidePopUp(GameObject obj)
    {
        if(JAllCalls.instance)
            JAllCalls.instance.HideAll();
        currentPopUp = null;
        fadeObjPopUp.SetActive(false);
        AnimateOut(obj);
    }
    public void OnMoreGame()
    {
        if (JAllCalls.instance) JAllCalls.instance.ShowMoreGames();
    }
    public void OnRate()
    {
        if (JAllCalls.instance) JAllCalls.instance.OnRate();
    }
    public void OnShare()
    {
        if (JAllCalls.instance) JAllCalls.instance.Share();
    }

    /// <summary>
    /// The sound preference is read on every click, so toggling it affects the very next click.
    /// </summary>
    public void OnClick()
    {
        if(SoundOnOff.IsSound())Instantiate(Resources.Load("Click"));
    }
    #endregion

    #region AdsHandler
    void ShowRewardVideo()
    {
        if (JAllCalls.instance) JAllCalls.instance.GiveRewards();
    }

    /// <summary>
    /// For a Level reward, unlocks the level being browsed when the callback arrives, confirms with
    /// a pop-up and refreshes the Fight and lock buttons; any other rewardType is ignored.
    /// </summary>
    public void OnCallBackVideo()
    {
        switch (rewardType)
        {
            case "Level":
                GameData.SetLevelUnlockTo("true", currentLevelIndex);
                ShowPopUp(msg_successfullyUnlockLevel);
                CheckLevelsLock();
                break;

            default:
                break;
        }
    }

    public void OnNoAdsPurchase()
    {
        if (JAllCalls.instance) JAllCalls.instance.PurchaseItem(1);
    }

    public void OnCallBackPurchasedItem(int _itemNo)
    {
        switch (_itemNo)
        {
            case 1://No Ads
                break;

            default:
                break;
        }
    }

    void ShowBanner()
    {
        if (JAllCalls.instance) JAllCalls.instance.ShowBanner();
    }

    void HideBanner()
    {
        if (JAllCalls.instance) JAllCalls.instance.HideBanner();
    }

    void ShowGPlus()
    {
        if (JAllCalls.instance) JAllCalls.instance.ShowGPlus();
    }

    void HideGPlus()
    {
        if (JAllCalls.instance) JAllCalls.instance.HideGPlus();
    }

    void ShowCBanner()
    {
        if (JAllCalls.instance) JAllCalls.instance.ShowCSmallBanner();
    }
    void ShowAdsAt(string _at,float xval,float yval)
    {
        if (JAllCalls.instance) JAllCalls.instance.ShowAdAt(_at,xval,yval);
    }

    void HideAll()
    {
        if (JAllCalls.instance) JAllCalls.instance.HideAll();
    }

    /// <summary>
    /// The first call since the app started shows the big ad and later calls use the menu
    /// placement. Example: calls made with adsToShow at 0, 1 and 2 give the big ad, then the menu
    /// ad twice.
    /// </summary>
    void ShowAdvanceAd()
    {
        if (adsToShow == 0) ShowBigAd();
        else ShowAdsAt("menu", 1, 1); ;
        adsToShow++;
    }

    void ShowBigAd()
    {
        if (JAllCalls.instance) JAllCalls.instance.ShowBigAd();
    }
    #endregion

    #region LeaderBoard
    public void OnLeadBoard()
    {
        if (JAllCalls.instance) JAllCalls.instance.ShowLeaderboard();
    }

    public void OnAch()
    {
        if (JAllCalls.instance) JAllCalls.instance.ShowAchivements();
    }
    #endregion

    #region FaceBook
    public void OnLikeFB()
    {
        if (JAllCalls.instance) JAllCalls.instance.LikeFBPage();
    }
    #endregion

}
