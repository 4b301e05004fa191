using UnityEngine;

/// <summary>
/// A button in the world, tagged Button: FingureController calls CallMethod on a tap, which sends
/// methodName to target with this object as the value.
/// </summary>
public class _Button : MonoBehaviour {
	public GameObject target;
	public string methodName;

	public void CallMethod() {
		// A receiver with no parameter is called without the value.
		target.SendMessage(methodName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
