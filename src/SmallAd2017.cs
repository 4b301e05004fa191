/*
 * Shows one small clickable game picture; SetPics supplies the first picture and URL and enables
 * swapping, then Close swaps in a random picture from JMoreGameList.instance.
 */
using UnityEngine;
using System;

public class SmallAd2017 : MonoBehaviour
{

	public static SmallAd2017 instance;
	[HideInInspector]
	public bool canShow;
	int currentMoreGameCount;

	public UnityEngine.UI.Image adPic;

	void Awake()
	{
		instance = this;

	}



	void Start()
	{
	}

	public void SetPics(Sprite newSprite, string urlToOpen)
	{

		canShow = true;
		adPic.sprite = newSprite;
		UnityEngine.UI.Button but = adPic.GetComponent<UnityEngine.UI.Button>();
		but.onClick.AddListener(() =>
		{
			OpenUrl(urlToOpen);
		});

		currentMoreGameCount = JMoreGameList.instance._UnInstalledList.Count;
	}

	void OpenUrl(string _url)
	{
		Application.OpenURL(_url);
	}

	public void Close()
	{
		DeTween();
	}
	public void DeTween()
	{
		GetANewPic();
	}
	void GetANewPic()
	{
		if (!canShow)
		{
			return;
		}
		// Integer Range excludes the upper bound, giving 0 to count-1; a null sprite there keeps
		// the current picture.
		int newPic = UnityEngine.Random.Range(0, currentMoreGameCount);
		if (JMoreGameList.instance.moreGameSprite[newPic] == null)
		{
			return;
		}
		adPic.sprite = JMoreGameList.instance.moreGameSprite[newPic];
		UnityEngine.UI.Button but = adPic.GetComponent<UnityEngine.UI.Button>();
		// Clears earlier handlers, including the one from SetPics, so a click opens only the
		// chosen game.
		but.onClick.RemoveAllListeners();
		but.onClick.AddListener(() =>
		{
			OpenUrl(JMoreGameList.instance._UnInstalledList[newPic].marketUrl);
		});

	}
}
