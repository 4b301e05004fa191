using UnityEngine;
using System.Xml;

/// <summary>
/// The full-screen house ad, on the ads object beside SmallAd2017 and JMoreGameList; the feed's
/// bigad node also sets which house ads JAdsHandler may show.
/// </summary>
public class BigAd2017 : MonoBehaviour
{

	public static BigAd2017 instance;
	[HideInInspector]
	public bool canShow;
	[HideInInspector]
	public bool canclickable;

	public UnityEngine.UI.Image bigAdPic;

	void Awake()
	{
		instance = this;

	}

	/// <summary>
	/// Reads GameName/bigad: banner, exit and moregames ("0" or "1") turn JAdsHandler's small
	/// banner, exit pages and more-games panel on or off; clickable "true" makes the first close
	/// tap open the close link.
	/// </summary>
	public void Initialize(XmlDocument xmlDoc)
	{
		XmlNode node = xmlDoc.SelectNodes("GameName/bigad")[0];
		JAdsHandler adsHandler = GetComponent<JAdsHandler>();
		adsHandler.showBanner = int.Parse(node.Attributes.GetNamedItem("banner").Value);
		adsHandler.showExit = int.Parse(node.Attributes.GetNamedItem("exit").Value);
		adsHandler.showMoreGames = int.Parse(node.Attributes.GetNamedItem("moregames").Value);
		canclickable = node.Attributes.GetNamedItem("clickable").Value == "true";
	}

	public void CallBackFinishWork()
	{
		canShow = true;
	}

	void OpenUrl(string _url)
	{
		Application.OpenURL(_url);
	}

	/// <summary>
	/// Shows a random game of the more-games list; a game whose picture did not load leaves the
	/// current picture as it is.
	/// </summary>
	public void ShowBigAd()
	{
		int count = JMoreGameList.instance._UnInstalledList.Count;
		if (count == 0)
		{
			return;
		}
		int newPic = UnityEngine.Random.Range(0, count);
		Sprite[] sprites = JMoreGameList.instance.moreGameSprite;
		if (sprites == null || newPic >= sprites.Length || sprites[newPic] == null)
		{
			return;
		}
		bigAdPic.sprite = sprites[newPic];
		string url = JMoreGameList.instance._UnInstalledList[newPic].marketUrl;
		UnityEngine.UI.Button but = bigAdPic.GetComponent<UnityEngine.UI.Button>();
		but.onClick.RemoveAllListeners();
		but.onClick.AddListener(() =>
		{
			OpenUrl(url);
		});
	}
}
