// Stand-in for the Android native utilities plugin (and its Singleton): a device with only this
// game installed, so each check reports the feed's games not installed, in the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA.Common.Pattern
{
	public static class Singleton<T> where T : class, new()
	{
		public static T Instance
		{
			get
			{
				Store.all = Store.all ?? new Dictionary<Type, object>();
				if (!Store.all.TryGetValue(typeof(T), out object o))
					Store.all[typeof(T)] = o = new T();
				return (T)o;
			}
		}
	}

	// Held outside the generic class so that the reset of static fields clears it.
	static class Store { internal static Dictionary<Type, object> all; }
}

public class AN_PackageCheckResult { public string packageName; public bool IsSucceeded; }

public class AndroidNativeUtility
{
	public static event Action<AN_PackageCheckResult> OnPackageCheckResult;

	public void CheckIsPackageInstalled(string package)
	{
		bool installed = package == Application.bundleIdentifier;
		Debug.Log("[device] package " + package + (installed ? " installed" : " not installed"));
		Engine.Later(() => OnPackageCheckResult?.Invoke(new AN_PackageCheckResult { packageName = package, IsSucceeded = installed }));
	}
}
