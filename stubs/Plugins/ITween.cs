// Stand-in for the iTween plugin: MoveTo runs a real linear tween in game time (the ease type is
// accepted, the motion is linear); a new MoveTo on the same object replaces the running one.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { spring }

	float? toX, toY, toZ;
	float time, delay, elapsed;
	bool local, moving;
	Vector3 from;
	iTween next; // the tween that replaced this one

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			h[args[i]] = args[i + 1];
		return h;
	}

	/// <summary>After "delay" s, moves to "x"/"y"/"z" (local when "islocal") over "time" s (default 1).</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween t = target.GetComponent<iTween>();
		while (t != null && t.next != null)
			t = t.next;
		if (t != null)
		{
			t.enabled = false;
			Destroy(t);
			t = t.next = target.AddComponent<iTween>();
		}
		else
			t = target.AddComponent<iTween>();
		t.toX = Get(args, "x");
		t.toY = Get(args, "y");
		t.toZ = Get(args, "z");
		t.time = Get(args, "time") ?? 1f;
		t.delay = Get(args, "delay") ?? 0f;
		t.local = args["islocal"] is bool b && b;
		Debug.Log("[itween] move " + target.name + " to" + (t.toX != null ? " x=" + t.toX : "") + (t.toY != null ? " y=" + t.toY : "")
			+ (t.toZ != null ? " z=" + t.toZ : "") + (t.local ? " (local)" : "") + " over " + t.time + " s after " + t.delay + " s");
	}

	static float? Get(Hashtable args, string key) => args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : (float?)null;

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed < delay)
			return;
		if (!moving)
		{
			moving = true;
			from = local ? transform.localPosition : transform.position;
		}
		float k = time <= 0f ? 1f : System.Math.Min(1f, (elapsed - delay) / time);
		Vector3 to = new Vector3(toX ?? from.x, toY ?? from.y, toZ ?? from.z);
		Vector3 p = new Vector3(from.x + (to.x - from.x) * k, from.y + (to.y - from.y) * k, from.z + (to.z - from.z) * k);
		if (local)
			transform.localPosition = p;
		else
			transform.position = p;
		if (k >= 1f)
			Destroy(this);
	}
}
