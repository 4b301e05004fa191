/*
 * Builds a scrollable list of other games from an XML config, downloading one image per entry and
 * wiring each picture to open its store page. Initialize starts FetchData, which reads the entry
 * count plus the feature, numbered and exit entries, downloading their images one after another
 * through LoadTexture into cloned GUITexture holders. After all downloads, SetFeaturePic and
 * SetExitPic fill two fixed UI images, and AddToScroller clones MObj per entry, lays the clones
 * out and gives the first to SmallAd2017. Texture and sprite slot i pairs with moreGamesList entry
 * i - 1, and slot 0 stays empty.
 */
using UnityEngine;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MoreGame2017 : MonoBehaviour
{
	public static MoreGame2017 instance;
	/// <summary>
	/// Replaced by the noof attribute; entries mg1 through mg(noof-1) are read, so 5 gives four
	/// games.
	/// </summary>
	int noOfMoreGames = 5;
	string url = "http://promo.example/mobilegames/datagames/trainsimulatorindiafreegames.xml";
	string images_Link = "https://images.example/allurl-mg/";
	string market_Link = "market://details?id=";
	int moreGameStartingIndex = 1;
	public int noOfImage;
	public GameObject ContentScorller;
	public GameObject ParentObj;
	public GameObject MObj;
	public List<MoreGameClass> moreGamesList;
	GUITexture[] moreGamesTextues;
	GUITexture exitTexture;
	GUITexture featureTexture;
	public GameObject GuiTextuerHolder;
	string exitMarketUrl;
	string featureMarketUrl;
	public UnityEngine.UI.Image exitSprite;
	public UnityEngine.UI.Image featureSprite;
	/// <summary>
	/// Set only when the matching download produced a texture.
	/// </summary>
	[HideInInspector]
	public bool isExitPicReady;
	[HideInInspector]
	public bool isFeaturePicReady;
	/// <summary>
	/// Becomes true once any numbered entry gets a picture.
	/// </summary>
	public bool isMoreGameReady;
	public Sprite[] moreGameSprite;
	bool isPortrait;

	void Awake()
	{
		instance = this;
	}

	public void Initialize(XmlDocument xmlDoc)
	{
		DontDestroyOnLoad(gameObject);
		moreGamesList = new List<MoreGameClass>();

		StartCoroutine(FetchData(xmlDoc));
	}



	private IEnumerator FetchData(XmlDocument xmlDoc)
	{

		// Each node read takes the first match and needs every named attribute; a missing one
		// throws and ends the coroutine.
		XmlNode node_NoOf = xmlDoc.SelectNodes("GameName/noof")[0];
		string noOf = node_NoOf.Attributes.GetNamedItem("noof").Value;
		noOfMoreGames = int.Parse(noOf);
		XmlNode node_FeatureImage = xmlDoc.SelectNodes("GameName/featureimage")[0];
		string featureImage_name = node_FeatureImage.Attributes.GetNamedItem("appName").Value;
		string featureImage_id = node_FeatureImage.Attributes.GetNamedItem("appId").Value;
		string featureImage_comid = node_FeatureImage.Attributes.GetNamedItem("comId").Value;
		string featureImage_appextraname = node_FeatureImage.Attributes.GetNamedItem("appextraname").Value;
		// Store link is market_Link + comId + appId joined with no separator; the image URL is
		// images_Link + appId + appextraname + ".jpg".
		string marketUrl_featureImage = market_Link + featureImage_comid + featureImage_id;
		GameObject featureObj = Instantiate(GuiTextuerHolder);
		featureTexture = featureObj.GetComponent<GUITexture>();
		featureTexture.transform.parent = GuiTextuerHolder.transform.parent.transform;
		featureMarketUrl = marketUrl_featureImage;
		// Waiting on the inner coroutine makes downloads run strictly one after another.
		yield return StartCoroutine(LoadTexture(featureTexture, images_Link + featureImage_id + featureImage_appextraname + ".jpg"));
		moreGamesTextues = new GUITexture[noOfMoreGames];
		moreGameSprite = new Sprite[noOfMoreGames];

		// Example: noof 5 reads mg1..mg4 into slots 1..4 and list positions 0..3.
		for (int i = moreGameStartingIndex; i < noOfMoreGames; i++)
		{

			XmlNode node = xmlDoc.SelectNodes("GameName/mg" + i)[0];
			string mgName = node.Attributes.GetNamedItem("appName").Value;
			string gamid = node.Attributes.GetNamedItem("appId").Value;
			string comId = node.Attributes.GetNamedItem("comId").Value;
			string appextraname = node.Attributes.GetNamedItem("appextraname").Value;
			string marketUrl = market_Link + comId + gamid;

			GameObject newMoreGui = Instantiate(GuiTextuerHolder);
			moreGamesTextues[i] = newMoreGui.GetComponent<GUITexture>();
			newMoreGui.transform.parent = GuiTextuerHolder.transform.parent.transform;
			yield return StartCoroutine(LoadTexture(moreGamesTextues[i], images_Link + gamid + appextraname + ".jpg"));
			MoreGameClass mg = new MoreGameClass();
			mg.comId = comId;
			mg.gameId = gamid;
			mg.marketUrl = marketUrl;
			mg.appExtraImageName = appextraname;
			// Null here when the download failed, since LoadTexture then leaves the texture unset.
			mg.texture = moreGamesTextues[i].texture as Texture2D;
			moreGamesList.Add(mg);
		}
		XmlNode nodeExit = xmlDoc.SelectNodes("GameName/exitpic")[0];
		string mgName_Exit = nodeExit.Attributes.GetNamedItem("appName").Value;
		string gamid_Exit = nodeExit.Attributes.GetNamedItem("appId").Value;
		string comId_Exit = nodeExit.Attributes.GetNamedItem("comId").Value;
		string extraNameForExitPic = nodeExit.Attributes.GetNamedItem("appextraname").Value;

		string marketUrl_Exit = market_Link + comId_Exit + gamid_Exit;
		GameObject exitObj = Instantiate(GuiTextuerHolder);
		exitTexture = exitObj.GetComponent<GUITexture>();
		exitTexture.transform.parent = GuiTextuerHolder.transform.parent.transform;
		exitMarketUrl = marketUrl_Exit;
		yield return StartCoroutine(LoadTexture(exitTexture, images_Link + gamid_Exit + extraNameForExitPic + ".jpg"));
		SetFeaturePic();
		SetExitPic();


		AddToScroller();
	}
	void SetFeaturePic()
	{
		if (featureTexture && featureTexture.texture)
		{
			isFeaturePicReady = true;
			Sprite sp = null;
			ConvertTextureToSprite(featureTexture.texture as Texture2D, out sp);
			featureSprite.sprite = sp;
			UnityEngine.UI.Button but = featureSprite.GetComponent<UnityEngine.UI.Button>();
			but.onClick.AddListener(() =>
			{
				OpenUrl(featureMarketUrl);
			});
		}
	}
	void SetExitPic()
	{
		if (exitTexture && exitTexture.texture)
		{
			isExitPicReady = true;
			Sprite sp = null;
			ConvertTextureToSprite(exitTexture.texture as Texture2D, out sp);
			exitSprite.sprite = sp;
			UnityEngine.UI.Button but = exitSprite.GetComponent<UnityEngine.UI.Button>();
			but.onClick.AddListener(() =>
			{
				OpenUrl(exitMarketUrl);
			});
		}
	}

	IEnumerator LoadTexture(GUITexture texture, string imglink)
	{
		WWW www = new WWW(imglink);
		yield return www;
		// On error the target keeps its previous texture; the request is disposed either way.
		if (www.error == null)
		{
			texture.texture = www.texture;
		}
		www.Dispose();
	}

	void AddToScroller()
	{

		if (isPortrait)
		{
			// Portrait allows 430 units per entry; landscape holds two per row, (noof / 2 + 1) *
			// 340 with integer division, so 5 gives 1020.
			ContentScorller.GetComponent<RectTransform>().sizeDelta = new Vector2(0, noOfMoreGames * 430);
		}
		else
		{
			ContentScorller.GetComponent<RectTransform>().sizeDelta = new Vector2(0, (((noOfMoreGames / 2) + 1) * 340));
		}
		GameObject prevMoreGame = null;
		for (int i = 1; i < noOfMoreGames; i++)
		{
			GameObject newMoreGame = Instantiate(MObj);
			newMoreGame.name = "MoreGame" + i;
			newMoreGame.transform.parent = MObj.transform.parent;
			newMoreGame.transform.localPosition = MObj.transform.localPosition;
			newMoreGame.transform.localScale = MObj.transform.localScale;
			newMoreGame.SetActive(true);
			Sprite sp = null;

			// Entries whose image failed still get a clone and a layout slot, but no picture or
			// click handler.
			if (moreGamesTextues[i].texture)
			{
				ConvertTextureToSprite(moreGamesTextues[i].texture as Texture2D, out sp);
				moreGameSprite[i] = sp;
				newMoreGame.GetComponentInChildren<UnityEngine.UI.Image>().sprite = sp;
				// Declared inside the loop so each click handler captures its own URL rather than
				// the last one.
				string currentGameUrl = moreGamesList[i - 1].marketUrl;
				// Only slot 1, and only if its picture loaded, goes to the small ad.
				if (i == 1)
				{

					SmallAd2017.instance.SetPics(sp, currentGameUrl);
				}
				UnityEngine.UI.Button but = newMoreGame.GetComponentInChildren<UnityEngine.UI.Image>().GetComponent<UnityEngine.UI.Button>();

				but.onClick.AddListener(() =>
				{
					OpenUrl(currentGameUrl);
				});
				isMoreGameReady = true;
			}
			if (prevMoreGame)
			{
				if (isPortrait)
				{
					newMoreGame.transform.localPosition = prevMoreGame.transform.localPosition + new Vector3(0f, -320f, 0f);
				}
				else
				{
					// Even i sits at x 402 on the previous row, odd i starts a row at x 0 and 320
					// lower, so i 1 and 2 share a row, 3 and 4 the next.
					if ((i % 2) == 0)
					{
						newMoreGame.transform.localPosition = new Vector3(402f, prevMoreGame.transform.localPosition.y, 0f);
					}
					else
					{

						newMoreGame.transform.localPosition = new Vector3(0f, (prevMoreGame.transform.localPosition.y - 320f), 0f);
					}

				}
			}
			prevMoreGame = newMoreGame;


		}
		// Reparented only after all clones exist.
		ParentObj.transform.parent = ContentScorller.transform;

	}

	void OpenUrl(string _url)
	{
		Application.OpenURL(_url);
	}
	void ConvertTextureToSprite(Texture2D fromTexture, out Sprite toSprite)
	{
		// Covers the whole texture with a centred pivot.
		Rect rect = new Rect(0f, 0f, fromTexture.width, fromTexture.height);
		Vector2 pivot = new Vector2(0.5f, 0.5f);
		toSprite = Sprite.Create(fromTexture, rect, pivot);
	}

	void Update()
	{
	}


	/// <summary>
	/// Reloads slot moreGameStartingIndex from list entry moreGameStartingIndex - 1, so FetchData
	/// must have filled both first.
	/// </summary>
	IEnumerator CreateMoreGamesStuff()
	{
		GameObject newMoreGui = Instantiate(GuiTextuerHolder);
		moreGamesTextues[moreGameStartingIndex] = newMoreGui.GetComponent<GUITexture>();
		newMoreGui.transform.parent = GuiTextuerHolder.transform.parent.transform;
		yield return StartCoroutine(LoadTexture(moreGamesTextues[moreGameStartingIndex], images_Link + moreGamesList[moreGameStartingIndex - 1].gameId + moreGamesList[moreGameStartingIndex - 1].appExtraImageName + ".jpg"));
	}



	void OnPackageCheckResult(AN_PackageCheckResult res)
	{
		if (res.IsSucceeded)
		{

			StartCoroutine(CreateMoreGamesStuff());
		}
		else
		{
		}

		// Removes itself from the static event so one subscription handles one result.
		AndroidNativeUtility.OnPackageCheckResult -= OnPackageCheckResult;
	}
}
