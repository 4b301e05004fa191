using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AnimateWithUIImage : MonoBehaviour {

	public Image _renderer;
	public Sprite[] allSprite;

	[Range(0.01f, 2)]
	public float animationSpeed;

	Coroutine _animationRoutine;

	void Awake() {
	}

	void Start () {
	
	}
	
	void Update () {
	}

	/// <summary>
	/// Loops forever by restarting itself a frame after each pass; null entries are skipped without
	/// waiting, so a list with no sprite only waits a frame each pass.
	/// </summary>
	IEnumerator AnimateUIImage() {
		for(int i = 0; i < allSprite.Length; i++) {
			if(allSprite[i]) {
				if(_renderer == null) {
					_renderer = GetComponent<Image>();
				}
				_renderer.sprite = allSprite[i];
				yield return new WaitForSeconds(animationSpeed);
			}
		}
		yield return null;
		_animationRoutine = StartCoroutine(AnimateUIImage());
	}

	void OnEnable() {
		// Fetched on every enable so the coroutine always has a renderer.
		_renderer = GetComponent<Image>();
		_animationRoutine = StartCoroutine(AnimateUIImage());
	}

	void OnDisable() {
		StopAllCoroutines();
		_animationRoutine = null;
	}
}
