/*
 * Gives the player a timed barrier: Use ends any barrier already running, switches on PlayerJump's
 * barrier, parents the item to the player and starts a once-per-second countdown. Near the end the
 * sprite blinks, and Destroy switches the barrier off and detaches and hides the item. The static
 * fields hold the running barrier and its PlayerJump across instances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BarrierItem: ItemBase, IUsableItem {
	[SerializeField] SpriteRenderer Render;
	static readonly int EFFECT_TIME_SECONDS = 15;

	static PlayerJump playerJump;
	static BarrierItem currentItem;
	public void Use(Player player) {
		if (currentItem != null) {
			currentItem.Destroy();
		}

		playerJump = player.GetComponent<PlayerJump>();
		playerJump.Barria(true);
		Active(true);
		currentItem = GetComponent<BarrierItem>();

		gameObject.transform.position = new Vector3(0, 1.59f, 0f); 
		gameObject.transform.SetParent(player.gameObject.transform, false);

		StartCoroutine(StartEffect());
	}

	public void Destroy() {
		currentItem = null;
		StopAllCoroutines();
		Render.enabled = true;

		gameObject.transform.SetParent(null, false);
		playerJump.Barria(false); 
		Active(false);
	}

	IEnumerator StartEffect() {
		var waitTime = new WaitForSeconds(1);
		int secondsCounter = EFFECT_TIME_SECONDS;
		while (true) {
			// The counter reads 5 at the top of the loop after ten one-second waits, so blinking
			// covers the last four waits before Destroy.
			if (secondsCounter == 5) {
				StartCoroutine(StartBrinkAnime());
			}
			secondsCounter--;
			if(secondsCounter <= 0) {
				break;
			}
			yield return waitTime;
		}
		Destroy();
	}

	IEnumerator StartBrinkAnime() {
		var waitTime = new WaitForSeconds(0.1f);
		float startDisableTime = 1.5f;
		while (true) {
			Render.enabled = false;
			yield return waitTime;
			Render.enabled = true;
			yield return new WaitForSeconds(startDisableTime);
			startDisableTime -= 0.6f;
			if (startDisableTime < 0.1f) {
				startDisableTime = -0.1f;
			}
		}
	}
}
