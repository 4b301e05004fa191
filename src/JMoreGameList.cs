/*
 * Reads an XML list of other games and keeps only those not installed on the device. It then
 * downloads their pictures and fills the feature picture, the exit picture, the second exit page
 * and a scrolling more-games list. Initialize starts FetchData, which builds the feature, exit and
 * more-games entries. FetchData then checks each package through AndroidNativeUtility, one check
 * at a time for the more-games entries. When every check is done, CreateMoreGames loads the images
 * and hands them to SetFeaturePic, SetExitPic and AddToScroller. The readiness flags set along the
 * way gate the panels that JAdsHandler shows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Xml;

/// <summary>
/// marketUrl is the market link prefix followed by comId and gameId. The same comId+gameId pair is
/// the package name used in the install checks.
/// </summary>
public class JMoreGameClass {
    #region VARIABLES
    public string marketUrl;
    public string gameId;
    public string comId;
    public string appExtraImageName;
    public Texture2D texture;
    public UnityEngine.UI.Button button;
    #endregion
}

public class JMoreGameList : MonoBehaviour {
    public static JMoreGameList instance;
    #region VARIABLES
    private GUITexture[] moreGamesTextues;
    public Sprite[] moreGameSprite;
    public GameObject GuiTextuerHolder;

    private int _PackCheckCount;
    public Image exitSprite;
    public Image featureSprite;
    #endregion
    /// <summary>
    /// This is only a default, because FetchData overwrites it from the "noof" attribute.
    /// </summary>
    private int noOfMoreGames = 5;
    private List<JMoreGameClass> fetchedList = new List<JMoreGameClass>();
    private string images_Link = "https://sites.google.com/a/quavilia.com/alif-gamez_lab/allurl-mg/";
    private string market_Link = "market://details?id=";

    // Customs
    private GUITexture exitTexture;
    private GUITexture featureTexture;
    private string exitMarketUrl;
    private string featureMarketUrl;
    private JMoreGameClass fetchedFeatureGame = new JMoreGameClass();
    private JMoreGameClass fetchedExitGame = new JMoreGameClass();
    private bool isFeatureGameAlreadyInsatll;
    private bool isExitGameAlreadyInsatll;
    [HideInInspector]
    public bool isExitPicReady;
    [HideInInspector]
    public bool isFeaturePicReady;
    bool isPortrait;
    public GameObject ContentScorller;
    public GameObject ParentObj;
    public GameObject MObj;
    public Image[] exitPics;
    public Image[] downloadPics;
    public bool isMoreGameReady;
    /// <summary>
    /// The more-games loop starts from this index, so no "mg0" node is read.
    /// </summary>
    private int moreGameStartingIndex = 1;
    /// <summary>
    /// Holds the entries whose install check failed. In the editor, this field points to the very
    /// same list as fetchedList.
    /// </summary>
    public List<JMoreGameClass> _UnInstalledList = new List<JMoreGameClass>();

    #region DATA
    void Awake() {
        instance = this;
    }

    public void Initialize(XmlDocument xmlDoc) {
        StartCoroutine(FetchData(xmlDoc));
    }

    IEnumerator FetchData(XmlDocument xmlDoc) {
        // A zero-second wait pushes the parsing to the next frame.
        yield return new WaitForSeconds(0);
        // Each lookup takes the first matching node and reads its attributes without checking for
        // them. A missing node or attribute stops the coroutine with an exception, and so does a
        // non-numeric "noof" value at int.Parse.
        XmlNode node_NoOf = xmlDoc.SelectNodes("GameName/noof")[0];
        string noOf = node_NoOf.Attributes.GetNamedItem("noof").Value;
        noOfMoreGames = int.Parse(noOf);

        XmlNode node_FeatureImage = xmlDoc.SelectNodes("GameName/featureimage")[0];
        string featureImage_name = node_FeatureImage.Attributes.GetNamedItem("appName").Value;
        string featureImage_id = node_FeatureImage.Attributes.GetNamedItem("appId").Value;
        string featureImage_comid = node_FeatureImage.Attributes.GetNamedItem("comId").Value;
        string featureImage_appextraname = node_FeatureImage.Attributes.GetNamedItem("appextraname").Value;
        string marketUrl_featureImage = market_Link + featureImage_comid + featureImage_id;
        fetchedFeatureGame = new JMoreGameClass() {
            comId = featureImage_comid,
            gameId = featureImage_id,
            marketUrl = marketUrl_featureImage,
            appExtraImageName = featureImage_appextraname,
            texture = null
        };
        // Check for package availablity
        if (Application.isEditor) {
            StartCoroutine(CreateFeatureImage());
        } else {
            // Each check adds its own handler to the shared OnPackageCheckResult event. Several
            // checks may be running at once, so each handler takes only its own package's result.
            AndroidNativeUtility.OnPackageCheckResult += OnPackageCheckResultFeature;
            SA.Common.Pattern.Singleton<AndroidNativeUtility>.Instance.CheckIsPackageInstalled(fetchedFeatureGame.comId + fetchedFeatureGame.gameId);
        }
        // For Exit Image
        XmlNode nodeExit = xmlDoc.SelectNodes("GameName/exitpic")[0];
        string mgName_Exit = nodeExit.Attributes.GetNamedItem("appName").Value;
        string gamid_Exit = nodeExit.Attributes.GetNamedItem("appId").Value;
        string comId_Exit = nodeExit.Attributes.GetNamedItem("comId").Value;
        string extraNameForExitPic = nodeExit.Attributes.GetNamedItem("appextraname").Value;
        string marketUrl_Exit = market_Link + comId_Exit + gamid_Exit;
        fetchedExitGame = new JMoreGameClass() {
            comId = comId_Exit,
            gameId = gamid_Exit,
            marketUrl = marketUrl_Exit,
            appExtraImageName = extraNameForExitPic,
            texture = null
        };
        // Check for package availablity
        if (Application.isEditor) {
            StartCoroutine(CreateExitImage());
        } else {
            AndroidNativeUtility.OnPackageCheckResult += OnPackageCheckResultExit;
            SA.Common.Pattern.Singleton<AndroidNativeUtility>.Instance.CheckIsPackageInstalled(fetchedExitGame.comId + fetchedExitGame.gameId);
        }
        // This array is replaced in CreateMoreGames, which sizes it by the uninstalled entries.
        moreGamesTextues = new GUITexture[noOfMoreGames];
        // With noof = 5, the nodes "mg1" to "mg4" are read, giving four entries.
        for (int i = moreGameStartingIndex; i < noOfMoreGames; i++) {
            XmlNode node = xmlDoc.SelectNodes("GameName/mg" + i)[0];
            string mgName = node.Attributes.GetNamedItem("appName").Value;
            string gamid = node.Attributes.GetNamedItem("appId").Value;
            string comId = node.Attributes.GetNamedItem("comId").Value;
            string extraNameForPic = node.Attributes.GetNamedItem("appextraname").Value;
            string marketUrl = market_Link + comId + gamid;
            JMoreGameClass moreGameObj = new JMoreGameClass() {
                comId = comId,
                gameId = gamid,
                marketUrl = marketUrl,
                appExtraImageName = extraNameForPic,
                texture = null
            };
            fetchedList.Add(moreGameObj);
        }
        // Here We Can check weather package requested is installed in users phone or not ???
        StarCheckingUnInStallGames();
    }

    /// <summary>
    /// Runs the install checks in sequence: each call checks the entry at _PackCheckCount, and the
    /// result handler advances the counter and calls this method again. Once the counter reaches
    /// the list size, BigAd2017 is told the work is finished and the images are loaded. The editor
    /// skips the checks and treats every entry as uninstalled.
    /// </summary>
    void StarCheckingUnInStallGames() {
        if (Application.isEditor) {
            _UnInstalledList = fetchedList;
            StartCoroutine(CreateMoreGames());
            return;
        }
        if (_PackCheckCount < fetchedList.Count) {
            AndroidNativeUtility.OnPackageCheckResult += OnPackageCheckResultMoreGames;
            SA.Common.Pattern.Singleton<AndroidNativeUtility>.Instance.CheckIsPackageInstalled(fetchedList[_PackCheckCount].comId + fetchedList[_PackCheckCount].gameId);
        } else {
            GetComponent<BigAd2017>().CallBackFinishWork();
            StartCoroutine(CreateMoreGames());
        }
    }

    void ConvertTextureToSprite(Texture2D fromTexture, out Sprite toSprite) {
        // The sprite covers the whole texture and pivots on its centre.
        Rect rect = new Rect(0, 0, fromTexture.width, fromTexture.height);
        Vector2 pivot = new Vector2(.5f, .5f);
        toSprite = Sprite.Create(fromTexture, rect, pivot);
    }

    IEnumerator LoadTexture(GUITexture texture, string imglink) {
        WWW www = new WWW(imglink);
        yield return www;
        // On a download error the texture is left empty. Later steps test for an empty texture and
        // leave that picture out.
        if (www.error == null) {
            texture.texture = www.texture;
        }
        www.Dispose();
    }

    /// <summary>
    /// Tries the first link. If it fails, it tries the second, so a dedicated image falls back to
    /// the game's general picture.
    /// </summary>
    IEnumerator LoadTextureSpecial(GUITexture texture, string imglink, string imglink2) {
        WWW www = new WWW(imglink);
        yield return www;
        if (www.error == null) {
            texture.texture = www.texture;
        } else {
            www.Dispose();
            www = new WWW(imglink2);
            yield return www;
            if (www.error == null) {
                texture.texture = www.texture;
            }
        }
        www.Dispose();
    }
    #endregion

    #region More Games

    IEnumerator CreateMoreGames() {
        // A two-second delay before any downloads start.
        yield return new WaitForSeconds(2);
        moreGamesTextues = new GUITexture[_UnInstalledList.Count];
        for (int i = 0; i < _UnInstalledList.Count; i++) {
            // Each copy of the template holder goes under the template's parent, and its image
            // loads before the next copy is made, so downloads run one after another.
            GameObject newMoreGui = Instantiate(GuiTextuerHolder);
            moreGamesTextues[i] = newMoreGui.GetComponent<GUITexture>();
            newMoreGui.transform.parent = GuiTextuerHolder.transform.parent.transform;
            yield return StartCoroutine(LoadTexture(moreGamesTextues[i], images_Link + _UnInstalledList[i].gameId + _UnInstalledList[i].appExtraImageName + ".jpg"));
        }
        yield return new WaitForSeconds(0);
        // This reuse only happens after the feature or exit package check reported an installed
        // package.
        if (isFeatureGameAlreadyInsatll && _UnInstalledList.Count > 0) {
            // When the chosen feature game is installed, the first uninstalled game replaces it.
            // The exit game takes the second; with too few uninstalled entries the picture is left
            // out.
            fetchedFeatureGame = _UnInstalledList[0];
            yield return StartCoroutine(CreateFeatureImage());
        }
        if (isExitGameAlreadyInsatll && _UnInstalledList.Count > 1) {
            fetchedExitGame = _UnInstalledList[1];
            yield return StartCoroutine(CreateExitImage());
        }
        yield return new WaitForSeconds(0);
        // Setting ExitPic
        SetFeaturePic();
        SetExitPic();
        AddToScroller();
    }

    void OnPackageCheckResultMoreGames(AN_PackageCheckResult res) {
        // Results for other packages are ignored, since the feature and exit checks share the same
        // event.
        if (res.packageName != fetchedList[_PackCheckCount].comId + fetchedList[_PackCheckCount].gameId)
            return;
        if (!res.IsSucceeded) {
            // A check that does not succeed counts as "not installed", so the game stays in the
            // list.
            _UnInstalledList.Add(fetchedList[_PackCheckCount]);
        }
        _PackCheckCount++;
        // The next check starts 0.1 seconds later, and this handler unsubscribes so the next call
        // can add it again.
        Invoke("StarCheckingUnInStallGames", .1f);
        AndroidNativeUtility.OnPackageCheckResult -= OnPackageCheckResultMoreGames;
    }

    #region Feature Image

    IEnumerator CreateFeatureImage() {
        // A fresh holder is made on every call. A later call, such as the replacement in
        // CreateMoreGames, points featureTexture at the newer holder.
        GameObject featureObj = Instantiate(GuiTextuerHolder);
        featureTexture = featureObj.GetComponent<GUITexture>();
        featureTexture.transform.parent = GuiTextuerHolder.transform.parent.transform;

        featureMarketUrl = fetchedFeatureGame.marketUrl;
        // Tries gameId + "feature.jpg" first, then gameId + appExtraImageName + ".jpg".
        yield return StartCoroutine(LoadTextureSpecial(featureTexture, images_Link + fetchedFeatureGame.gameId + "feature.jpg", images_Link + fetchedFeatureGame.gameId + fetchedFeatureGame.appExtraImageName + ".jpg"));
    }

    void OnPackageCheckResultFeature(AN_PackageCheckResult res) {
        if (res.packageName != fetchedFeatureGame.comId + fetchedFeatureGame.gameId)
            return;
        // An installed feature game only sets a flag here. Its picture is replaced later in
        // CreateMoreGames.
        if (res.IsSucceeded) {
            isFeatureGameAlreadyInsatll = true;
        } else {
            StartCoroutine(CreateFeatureImage());
        }
        AndroidNativeUtility.OnPackageCheckResult -= OnPackageCheckResultFeature;
    }

    #endregion

    #region Exit Image

    IEnumerator CreateExitImage() {
        GameObject exitObj = Instantiate(GuiTextuerHolder);
        exitTexture = exitObj.GetComponent<GUITexture>();
        exitTexture.transform.parent = GuiTextuerHolder.transform.parent.transform;

        exitMarketUrl = fetchedExitGame.marketUrl;
        // Tries gameId + "exitpic.jpg" first, then the game's general picture.
        yield return StartCoroutine(LoadTextureSpecial(exitTexture, images_Link + fetchedExitGame.gameId + "exitpic.jpg", images_Link + fetchedExitGame.gameId + fetchedExitGame.appExtraImageName + ".jpg"));
    }

    void OnPackageCheckResultExit(AN_PackageCheckResult res) {
        if (res.packageName != fetchedExitGame.comId + fetchedExitGame.gameId)
            return;
        if (res.IsSucceeded) {
            isExitGameAlreadyInsatll = true;
        } else {
            StartCoroutine(CreateExitImage());
        }
        AndroidNativeUtility.OnPackageCheckResult -= OnPackageCheckResultExit;
    }

    #endregion

    void SetFeaturePic() {
        // A missing feature object or a failed download (both links) leaves the picture out.
        if (featureTexture && featureTexture.texture) {
            isFeaturePicReady = true;
            Sprite newSprite = null;
            ConvertTextureToSprite(featureTexture.texture as Texture2D, out newSprite);
            featureSprite.sprite = newSprite;
            Button uiButton = featureSprite.GetComponent<Button>();
            // The listener reads fetchedFeatureGame when clicked, so it opens whichever game that
            // field holds at that moment.
            uiButton.onClick.AddListener(() => {
                OpenUrl(fetchedFeatureGame.marketUrl);
            });
        }
    }

    void SetExitPic() {
        // Like the feature picture, the exit picture is left out when there is no holder or no
        // downloaded texture. In that case isExitPicReady stays false and JAdsHandler will not
        // show the exit page.
        if (exitTexture && exitTexture.texture) {
            isExitPicReady = true;
            Sprite newSprite = null;
            ConvertTextureToSprite(exitTexture.texture as Texture2D, out newSprite);
            exitSprite.sprite = newSprite;
            Button uiButton = exitSprite.GetComponent<Button>();
            uiButton.onClick.AddListener(() => {

                OpenUrl(fetchedExitGame.marketUrl);
            });
        }

    }
    #endregion

    void AddToScroller() {
        // Setting Scroller Size
        if (isPortrait) {
            // In portrait there is one game per row. For example, 5 games give a height of 5 × 430
            // = 2150.
            ContentScorller.GetComponent<RectTransform>().sizeDelta = new Vector2(0, _UnInstalledList.Count * 430);
        } else {
            // In landscape there are two per row, and the integer division rounds down. For
            // example, 5 games give 5 / 2 = 2, then 2 × 340 + 680 = 1360.
            ContentScorller.GetComponent<RectTransform>().sizeDelta = new Vector2(0, _UnInstalledList.Count / 2 * 340 + 680);
        }

        GameObject lastGO = null;
        moreGameSprite = new Sprite[_UnInstalledList.Count];
        // The counter i starts at 1, so index i - 1 maps to both _UnInstalledList and
        // moreGamesTextues, which CreateMoreGames sized to the same count.
        for (int i = 1; i <= _UnInstalledList.Count; i++) {
            GameObject mObj = Instantiate(MObj);
            mObj.name = "MoreGame" + i;
            mObj.transform.parent = MObj.transform.parent;
            mObj.transform.localPosition = MObj.transform.localPosition;
            mObj.transform.localScale = MObj.transform.localScale;
            mObj.SetActive(true);
            Sprite newSprite = null;
            // A game whose image failed to load still gets a tile, but with no sprite or click
            // handler. isMoreGameReady only turns true once at least one image loaded.
            if (moreGamesTextues[i - 1].texture) {
                ConvertTextureToSprite(moreGamesTextues[i - 1].texture as Texture2D, out newSprite);
                moreGameSprite[i - 1] = newSprite;
                mObj.GetComponentInChildren<Image>().sprite = newSprite;
                string currentGameUrl = _UnInstalledList[i - 1].marketUrl;
                // The first game with a loaded image also becomes the SmallAd2017 banner picture.
                if (i == 1) {
                    SmallAd2017.instance.SetPics(newSprite, currentGameUrl);
                }
                Button uiButton = mObj.GetComponentInChildren<Image>().GetComponent<Button>();
                SetExitPage2Pics(i - 1, newSprite, currentGameUrl);
                uiButton.onClick.AddListener(() => {
                    OpenUrl(currentGameUrl);
                });
                isMoreGameReady = true;
            }

            if (lastGO) {
                if (isPortrait) {
                    mObj.transform.localPosition = lastGO.transform.localPosition + new Vector3(0, -320, 0);
                } else {
                    // Even i stays on the previous row at x = 402, and odd i starts a new row 320
                    // lower at x = 0. The first tile keeps the template position.
                    if (i % 2 == 0) {
                        mObj.transform.localPosition = new Vector3(402, lastGO.transform.localPosition.y, 0);
                    } else {
                        mObj.transform.localPosition = new Vector3(0, lastGO.transform.localPosition.y - 320, 0);
                    }
                }
            }
            lastGO = mObj;
        }
        // The list is only attached to the scroll content once every tile has been placed.
        ParentObj.transform.parent = ContentScorller.transform;
    }

    public void SetExitPage2Pics(int currentPic, Sprite newSprite, string urlToOpen) {
        // Only indexes 0 to 3 get a slot, so exitPics and downloadPics need at least four entries.
        if (currentPic > 3)
            return;
        exitPics[currentPic].sprite = newSprite;
        Button uiButton1 = exitPics[currentPic].GetComponent<Button>();
        Button uiButton2 = downloadPics[currentPic].GetComponent<Button>();
        uiButton1.onClick.AddListener(() => {
            OpenUrl(urlToOpen);
        });
        uiButton2.onClick.AddListener(() => {
            OpenUrl(urlToOpen);
        });
    }

    #region UTILS
    void OpenUrl(string _url) {
        Application.OpenURL(_url);
    }
    #endregion
}
