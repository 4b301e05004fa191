/*
 * Downloads an XML config at startup and turns it into a mapping from game screens to ad handler
 * names, then dispatches ads through Unity's SendMessage. Start fetches the document and passes it
 * to the BigAd2017 and JMoreGameList components on the same object. It then reads per-screen
 * handler names and cooldowns from the GameName/ads node and hands them to SetAdsSequenceVal; a
 * failed download falls back to fixed defaults. LoadAd(screen) sends the stored name itself, while
 * ShowAd(screen) sends "Show" plus that name, landing on a private Show method that enforces a
 * cooldown.
 */
using UnityEngine;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
public class JAdController : MonoBehaviour
{
	/// <summary>
	/// Static handle assigned in Awake, so the last instance to wake is the one other code reaches.
	/// </summary>
	public static JAdController instance;
	[HideInInspector]
	public string fbImageLink = "https://images.example/allurl-mg/";
	XmlNode adsNode;

	private string[] nodeVal = new string[9];
	private string[] nodeTime = new string[4];

	/// <summary>
	/// Read by ShowAd and refreshed from PlayerPrefs in Awake and whenever SetNoAdsPurchased runs.
	/// </summary>
	public static bool IsAdsdisable;

	/// <summary>
	/// Cooldowns in seconds; these defaults stay when the download fails, otherwise Start
	/// overwrites them from XML attributes.
	/// </summary>
	private int timeToLoad = 60;
	private int timeToC = 10;
	private int timeToU = 60;
	private int timeToAmz = 10;
	private int timeToLoadAdc = 5;
	private string menu;
	private string levelsel;
	private string levelcom;
	private string levelfail;
	private string levelpas;
	private string gamewin;
	private string upgradepage;
	private string storepage;
	private string shouldShowAdcolony;
	private float currentTime;
	/// <summary>
	/// previousTime is shared by Showad and Showadc (and reset by ShowChartBoost), previousTimec by
	/// Showc, previousTimeu by Showu and Showmv, so methods sharing a stamp share one cooldown.
	/// </summary>
	private float previousTime;
	private float previousTimec;
	private float previousTimeu;

	void Awake()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		IsAdsdisable = IsNoAdsPurchased();
		instance = this;
	}
	public static void SetNoAdsPurchased()
	{
		PlayerPrefs.SetInt("NoAds", 1);
		IsAdsdisable = IsNoAdsPurchased();
	}

	public static bool IsNoAdsPurchased()
	{
		// A missing key reads as 0, so ads stay enabled until the flag is stored.
		if (PlayerPrefs.GetInt("NoAds") == 1)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public void NoAdsPurchasedSucc()
	{
		SetNoAdsPurchased();
	}

	/// <summary>
	/// The first yield waits for the download, so nothing below runs until the request finishes or
	/// fails.
	/// </summary>
	IEnumerator Start()
	{

		DontDestroyOnLoad(gameObject);
		string url = "http://promo.example/mobilegames/datagames/strikeherodefence.xml";
		WWW www = new WWW(url);
		yield return www;

		// check if loaded
		if (www.error == null)
		{
			// Stamping here keeps Showad and Showadc silent for their cooldown after the config
			// arrives.
			previousTime = Time.time;
			XmlDocument xmldoc = new XmlDocument();
			xmldoc.LoadXml(www.text);
			GetComponent<BigAd2017>().Initialize(xmldoc);
			GetComponent<JMoreGameList>().Initialize(xmldoc);
			// Only the first GameName/ads node is used, and each attribute read below must exist.
			adsNode = xmldoc.SelectNodes("GameName/ads")[0];
			nodeVal[0] = adsNode.Attributes.GetNamedItem("menu").Value;
			nodeVal[1] = adsNode.Attributes.GetNamedItem("levelsel").Value;
			nodeVal[2] = adsNode.Attributes.GetNamedItem("levelcom").Value;
			nodeVal[3] = adsNode.Attributes.GetNamedItem("levelfail").Value;
			nodeVal[4] = adsNode.Attributes.GetNamedItem("levelpas").Value;
			nodeVal[5] = adsNode.Attributes.GetNamedItem("gamewin").Value;
			nodeVal[6] = adsNode.Attributes.GetNamedItem("adc").Value;
			nodeVal[7] = adsNode.Attributes.GetNamedItem("adtime").Value;
			nodeVal[8] = adsNode.Attributes.GetNamedItem("adctime").Value;
			upgradepage = adsNode.Attributes.GetNamedItem("upgradepage").Value;
			storepage = adsNode.Attributes.GetNamedItem("storepage").Value;
			// adtime and adctime become the Showad and Showadc cooldowns; int.Parse throws on
			// non-numeric text, which ends the coroutine before the sequence is set.
			timeToLoad = int.Parse(nodeVal[7]);
			timeToLoadAdc = int.Parse(nodeVal[8]);
			nodeTime[0] = adsNode.Attributes.GetNamedItem("ctime").Value;
			nodeTime[1] = adsNode.Attributes.GetNamedItem("utime").Value;
			nodeTime[2] = adsNode.Attributes.GetNamedItem("utime").Value;
			timeToC = int.Parse(nodeTime[0]);
			timeToU = int.Parse(nodeTime[1]);
			timeToAmz = int.Parse(nodeTime[2]);
			// The seven values map in order to menu, levelsel, levelcom, levelfail, levelpas,
			// gamewin and the adc switch.
			SetAdsSequenceVal(nodeVal[0], nodeVal[1], nodeVal[2], nodeVal[3], nodeVal[4], nodeVal[5], nodeVal[6]);
			JHeyZap.instance.Initialize();
		}
		else
		{
			JUnityAds.instance.Initialize();
			// Example: menu becomes "ad", so LoadAd("menu") calls ad() and ShowAd("menu") calls
			// Showad; the adc switch is off.
			SetAdsSequenceVal("ad", "u", "ad", "u", "u", "u", "false");

		}
	}

	private void SetAdsSequenceVal(string m, string ls, string lc, string lf, string lp, string gw, string adc)
	{
		menu = m;
		levelsel = ls;
		levelcom = lc;
		levelfail = lf;
		levelpas = lp;
		gamewin = gw;
		shouldShowAdcolony = adc;

		StartCoroutine(CreatesAds());

	}

	private IEnumerator CreatesAds()
	{
		yield return new WaitForSeconds(0.0f);

		CreateBanner();
		yield return new WaitForSeconds(1.0f);
		// On a 1920x1080 screen this gives x 28.8 and y 972.
		float xval = Screen.width * 0.015f;
		float yval = Screen.height * 0.9f;
		JGameServices.instance.SetGPlus(xval, yval);

		yield return new WaitForSeconds(1.0f);
		JHeyZap.instance.FetchAd();

	}


	private void menu0()
	{

	}

	private void Show0()
	{
	}
	/// <summary>
	/// Sends the stored value as a method name, so "c" calls c() and "ad" calls ad(); the key
	/// "Null" sends "ad", and unknown keys do nothing.
	/// </summary>
	public void LoadAd(string at)
	{

		switch (at)
		{

			case "menu":
				Debug.Log(menu + "  adfadfadf");
				SendMessage(menu);
				break;
			case "levelsel":
				SendMessage(levelsel);
				break;
			case "levelcom":
				SendMessage(levelcom);
				break;
			case "levelfail":
				SendMessage(levelfail);
				break;
			case "levelpas":
				SendMessage(levelpas);
				break;
			case "gamewin":
				SendMessage(gamewin);
				break;
			case "Null":
				SendMessage("ad");
				break;
		}
	}

	public void ShowAd(string at)
	{
		if (IsAdsdisable)
		{
			return;
		}
		switch (at)
		{

			// Example: if menu is "u", this sends "Showu"; DontRequireReceiver turns a name with
			// no matching method into a no-op.
			case "menu":
				SendMessage("Show" + menu, SendMessageOptions.DontRequireReceiver);
				break;
			case "levelsel":
				SendMessage("Show" + levelsel, SendMessageOptions.DontRequireReceiver);
				break;
			case "levelcom":
				SendMessage("Show" + levelcom, SendMessageOptions.DontRequireReceiver);
				break;
			case "levelfail":
				SendMessage("Show" + levelfail, SendMessageOptions.DontRequireReceiver);
				break;
			case "levelpas":
				SendMessage("Show" + levelpas, SendMessageOptions.DontRequireReceiver);
				break;
			case "gamewin":
				SendMessage("Show" + gamewin, SendMessageOptions.DontRequireReceiver);
				break;
			case "upgradepage":
				SendMessage("Show" + upgradepage, SendMessageOptions.DontRequireReceiver);
				break;

		}

	}

	public void AddPushWoosh()
	{
		// Stores the OnTimeAdd flag the first time this runs with Level at 3 or more.
		if (PlayerPrefs.GetInt("Level") >= 3 && PlayerPrefs.GetInt("OnTimeAdd") <= 0)
		{
			PlayerPrefs.SetInt("OnTimeAdd", 1);

		}
	}

	private void c() // Chart
	{
		LoadChartBoost();

	}

	private void ad() // Admob
	{
		LoadAdmob();

	}

	private void adc() // admopColony
	{
		if (shouldShowAdcolony == "true")
		{ LoadAdColony(); }
	}


	private void Showc()
	{
		// Seconds left = cooldown - time since last show; with timeToC 10 and the last show at
		// 100, a call at 106 gives 4 and does nothing, one at 112 gives -2 and shows.
		currentTime = timeToC - (Time.time - previousTimec);
		if (currentTime <= 0)
		{
			ShowChartBoost();
			previousTimec = Time.time;
		}
	}

	private void Showmv()
	{
		currentTime = timeToU - (Time.time - previousTimeu);
		if (currentTime <= 0)
		{

			if (JHeyZap.instance)
			{
				JHeyZap.instance.ShowVideoAd();
			}
			// The stamp resets even without a JHeyZap instance, restarting the cooldown shared
			// with Showu.
			previousTimeu = Time.time;
		}
	}

	private void Showu()
	{
		currentTime = timeToU - (Time.time - previousTimeu);
		if (currentTime <= 0)
		{

			if (FindObjectOfType<JUnityAds>())
			{
				JUnityAds.instance.ShowAds();
			}
			previousTimeu = Time.time;
		}
	}

	private void Showad()
	{

		currentTime = timeToLoad - (Time.time - previousTime);
		if (currentTime <= 0)
		{
			ShowAdmob();
			previousTime = Time.time;
		}

	}

	private void Showadc()
	{
		if (shouldShowAdcolony == "true")
		{
			// Uses adctime but the same previousTime as Showad, so a show from either resets both
			// countdowns.
			currentTime = timeToLoadAdc - (Time.time - previousTime);
			if (currentTime <= 0)
			{
				ShowAdColony();
				previousTime = Time.time;
			}
		}

	}
	private void CreateFullAdmob()
	{

	}
	private void LoadAdmob()
	{


	}

	private void ShowAdmob()
	{
		JHeyZap.instance.ShowFullAd();
	}


	private void LoadChartBoost()
	{
		Debug.Log("Chart B load");
	}

	private void ShowChartBoost()
	{
		previousTime = Time.time;
		JHeyZap.instance.ShowFullAd();
	}

	private void LoadAdColony()
	{

	}

	private void ShowAdColony()
	{

	}
	public void CreateBanner()
	{
		JHeyZap.instance.CreateBanner();
	}

	public void HideBanner()
	{
		JHeyZap.instance.HideBanner();
	}
	public void ShowBanner()
	{
		// Banner and rewards branch on whether timeToU, taken from the utime attribute, equals 29.
		if (timeToU != 29)
		{
			JHeyZap.instance.ShowBanner();
		}
	}

	public void GiveRewards()
	{
		if (timeToU != 29)
		{
			JHeyZap.instance.GiveRewards();
		}
		else
		{
			JUnityAds.instance.GiveRewards();
		}

	}

}
