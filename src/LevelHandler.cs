/*
 * Holds one level's slots, paths and wave objects. GameManager turns on one LevelHandler per level
 * and calls it to show wave objects and to highlight slots while a tank is being placed.
 */
using UnityEngine;

public class LevelHandler : MonoBehaviour {
	public GameObject[] objToParent;
	public TankSlot[] allTankSlot;
	public PathContainer[] pathArrayEach;
	public GameObject[] waveGos;
	public Color dragColor,occupiedColor,releaseColor;

	public void DisablAllGos()
	{
		foreach(var go in waveGos)
		{
			go.SetActive (false);
		}
	}
	public void EnableAllGos()
	{
		foreach (var go in waveGos) {
			go.SetActive (true);
		}
	}
	/// <summary>
	/// Free slots get dragColor and occupied ones get occupiedColor. All colliders are enabled, and
	/// OnTankRelaseOnSlot then refuses occupied slots.
	/// </summary>
	public void OnTankDrag()
	{
		foreach(var slot in allTankSlot)
		{
			if(slot.isOccupied)
			{
				slot.GetComponent<SpriteRenderer> ().color = occupiedColor;
			}else
			{
				slot.GetComponent<SpriteRenderer> ().color = dragColor;
			}
			slot.GetComponent<Collider2D> ().enabled = true;
		}
	}
	public void OnTankRelease()
	{
		foreach(var slot in allTankSlot)
		{
			slot.GetComponent<SpriteRenderer> ().color = releaseColor;
			slot.GetComponent<Collider2D> ().enabled = false;
		}
	}
	// Use this for initialization
	void Start () {
		foreach (var objs in objToParent) {
			// Uses GameManager.instance, which is set in Awake and so exists before this Start
			// runs.
			objs.transform.parent = GameManager.instance.parentObj.transform;
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
