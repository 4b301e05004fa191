using UnityEngine;

/// <summary>
/// A place for one tank, tagged TankSlot; isOccupied is set when a tank is placed and cleared when
/// it is sold or destroyed.
/// </summary>
public class TankSlot : MonoBehaviour {
	public bool isOccupied;
}
