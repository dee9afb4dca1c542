/*
 * Endlessly pulses a text's alpha between minAlpha and maxAlpha while enabled: fade in, hold 0.5
 * s, fade out, then wait interval seconds.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class brinkObject : MonoBehaviour {

	[SerializeField] float animeTime;
	[SerializeField] float interval;
	[SerializeField] float maxAlpha;
	[SerializeField] float minAlpha;

  	[SerializeField] TextMeshProUGUI render;

	void OnEnable () {
		StartCoroutine (flashSprites(this.render,this.animeTime,this.interval));
	}

	IEnumerator flashSprites( TextMeshProUGUI _sprites ,float _animeTime ,float _interval  )		{
		// Steps are 0.05 s apart, so an animeTime of 1 gives 20 steps of alpha 0.05 each. A full
		// 0-to-1 fade then lasts about animeTime, and narrower ranges take proportionally less.
		float loopTime = _animeTime / 0.05f;
		float addAlpha = 1f / loopTime;

		while(true)
		{
			yield return StartCoroutine (fadeIn(this.render,_animeTime,loopTime,addAlpha));
			yield return new WaitForSeconds (0.5f);
			yield return StartCoroutine (fadeOut(this.render,_animeTime,loopTime,addAlpha));
			yield return new WaitForSeconds (_interval);
		}
	}

	IEnumerator fadeIn( TextMeshProUGUI _sprites ,float _animeTime ,float _loopTime ,float _addAlpha)		{

		Color color = _sprites.color;
		color.a = this.minAlpha;
		_sprites.color = color;

		while(color.a < this.maxAlpha)
		{
			color.a += _addAlpha;
			_sprites.color = color;

			yield return new WaitForSeconds (0.05f);
		}
		color.a = this.maxAlpha;
		_sprites.color = color;
	}

	IEnumerator fadeOut( TextMeshProUGUI _sprites ,float _animeTime ,float _loopTime ,float _addAlpha)		{

		Color color = _sprites.color;
		color.a = this.maxAlpha;
		_sprites.color = color;

		// The last step can go below minAlpha, so the value is clamped after the loop.
		while(color.a >= this.minAlpha)
		{
			color.a -= _addAlpha;
			_sprites.color = color;

			yield return new WaitForSeconds (0.05f);
		}
		color.a = this.minAlpha;
		_sprites.color = color;
	}
}
