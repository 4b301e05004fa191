/*
 * Plays sprite-frame animations on a SpriteRenderer by coroutine. Animate stops any running clip
 * and starts the one chosen by _AnimType. Walk loops; attack falls back to idle, and idle and die
 * stop on their last frame. Once currentAnimName is "die", Animate does nothing until
 * ResetProperties clears the name.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AIAnimator : MonoBehaviour {
	public SpriteRenderer _renderer;
	public AnimationType _AnimType;
	public bool auto;
	public Sprite[] _idleClip;
	public Sprite[] _walkClip;
	public Sprite[] _attackClip;
	public Sprite[] _dieClip;
	public enum AnimationType {
		idle,
		attack,
		walk,
		die
	};

	private Coroutine _currentAnimation;

	[Range(0.01f, 5)]
	public float animationSpeed = 0.01f;

	public string currentAnimName;

	void Start () {
		if(auto) {
			Animate();
		}
	}

	public void Animate() {
		// StartCoroutine cannot run on an inactive object, and the name check keeps the death clip
		// from being replaced.
		if(gameObject.activeInHierarchy == false || currentAnimName=="die") {
			return;
		}
		// This also stops loop restarts, so two clips never write the sprite at once.
		StopAllCoroutines();
		_currentAnimation = null;
		switch(_AnimType) {
		case AnimationType.idle: 
			_currentAnimation = StartCoroutine(AnimateByDelay(_idleClip, false, "idle"));
			break;
		case AnimationType.walk: 
			_currentAnimation = StartCoroutine(AnimateByDelay(_walkClip, true, "walk"));
			break;
		case AnimationType.attack: 
			_currentAnimation = StartCoroutine(AnimateByDelay(_attackClip, false, "attack"));
			break;
		case AnimationType.die: 
			_currentAnimation = StartCoroutine(AnimateByDelay(_dieClip, false, "die"));
			break;
		}
	}


	IEnumerator AnimateByDelay(Sprite[] _clip, bool isLoop, string animName) {
		currentAnimName = animName;
		for(int i = 0; i < _clip.Length; i++) {
			_renderer.sprite = _clip[i];
			// Each frame is held animationSpeed seconds, so 6 frames at 0.1 take 0.6 s per pass.
			yield return new WaitForSeconds(animationSpeed);
		}
		if(isLoop) {
			// A frame passes before the restart, so an empty clip waits instead of recursing.
			yield return null;
			StartCoroutine(AnimateByDelay(_clip, true, animName));
		} else {
			if(_AnimType == AnimationType.die) {
				_currentAnimation = null;
				yield break;
			}
			if(_AnimType != AnimationType.idle) {
				_AnimType = AnimationType.idle;
				Animate();
			}
		}
		yield return new WaitForSeconds (0.0f);
		_currentAnimation = null;
	}
		
	void Update () {
	}

	public void ResetProperties() {
		// Clearing the name lifts the death lock before Animate runs.
		currentAnimName = string.Empty;
		_AnimType = AnimationType.idle;
		Animate();
	}

	void OnEnable() {
		if(!_renderer) {
			_renderer = GetComponent<SpriteRenderer>();
		}
	}

	void OnDisable() {
		StopAllCoroutines();
		_currentAnimation = null;
	}
}
