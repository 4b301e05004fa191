/*
 * Holds one listed game's store link, ids, image name, texture and button.
 */
using UnityEngine;

public class MoreGameClass
{
	public string marketUrl;
	public string gameId;
	public string comId;
	public string appExtraImageName;

	public Texture2D texture;
	public UnityEngine.UI.Button button;
}
