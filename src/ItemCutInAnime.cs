/*
 * Shows one cut-in animation at a time. CreateAndShow returns the live instance if there is one,
 * and otherwise clones the prefab loaded from Resources under the parent. Start fires the animator
 * trigger and cycles the sprites. EndAnimation raises OnEndAnime and destroys the object, and
 * OnDestroy clears the static reference so the next call creates a new instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemCutInAnime : MonoBehaviour {
	[SerializeField]
	Image Render;
	[SerializeField]
	Animator Anim;
	[SerializeField]
	Sprite[] sprites;
	
	readonly int ANIM_START = Animator.StringToHash("item_show");
	float AnimeSpeed = 0.15f;

	static readonly string RESOUCES_PREFAB_PATH = "ItemCutInAnime";
	static ItemCutInAnime intc;

	public bool isActive { get; private set; }

	public event System.Action OnEndAnime = () =>{};

	public static ItemCutInAnime CreateAndShow(GameObject parent) {
		if(intc != null) {
			return intc;
		}
		var prefab = Resources.Load<GameObject>(RESOUCES_PREFAB_PATH);
		var animeObject = GameObject.Instantiate(prefab, parent.transform, false);
		intc = animeObject.GetComponent<ItemCutInAnime>();
		return intc;
	}

	void Start () {
		StartCoroutine(loopAnim());
		Anim.SetTrigger(ANIM_START);
	}

	void OnDestroy() {
		StopAllCoroutines();
		Render.sprite = null;
		intc = null;
		OnEndAnime = null;
	}

	void EndAnimation() {
		OnEndAnime();
		Destroy(gameObject);
	}

	IEnumerator loopAnim() {
		// With a single sprite nothing cycles; with three sprites the index runs 0, 1, 2, 0 and so
		// on, every 0.15 seconds.
		if(sprites.Length == 1) {
			yield break;
		}
		
		var WaitTime = new WaitForSeconds(AnimeSpeed);
		int Idx = 0;
		while (true) {
			Render.sprite = sprites[Idx];
			++Idx;
			if (Idx >= sprites.Length) {
				Idx = 0;
			}
			yield return WaitTime;
		}
	}
}
