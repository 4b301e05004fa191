/*
 * Transform extensions that reset a transform, or copy position, rotation and scale from another
 * transform.
 */
using UnityEngine;

public static class ExtensionMethods {

	public static string thisName;

	public static void ResetTransformation(this Transform trans)
	{
		trans.position = Vector3.zero;
		trans.localRotation = Quaternion.identity;
		trans.localScale = new Vector3(1, 1, 1);
	}

	public static void LoadPrefabProperties(this Transform aTransform, Transform bTransform) {
		aTransform.position = bTransform.position;
		aTransform.rotation = bTransform.rotation;
		aTransform.localScale = bTransform.localScale;
	}
	public static void LoadPrefabLocalProperties(this Transform aTransform, Transform bTransform) {
		// Reads the source's local position and rotation but writes them as the target's world
		// values.
		aTransform.position = bTransform.localPosition;
		aTransform.rotation = bTransform.localRotation;
		aTransform.localScale = bTransform.localScale;
	}
}
