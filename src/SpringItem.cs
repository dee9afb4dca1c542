/*
 * A spring that launches the player through SpringJump and switches to EndSprite. Every enable
 * restores the sprite captured in Awake, so a reused spring shows its default look again.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpringItem : ItemBase, IUsableItem {
	[SerializeField]
	SpriteRenderer Render;
	[SerializeField]
	Sprite EndSprite;
	Sprite DefaultSprite;

	void Awake() {
		DefaultSprite = Render.sprite;
	}

	protected override void OnEnable() {
		base.OnEnable();
		Render.sprite = DefaultSprite;
	}

	public void Use(Player player) {
		var playerJump = player.GetComponent<PlayerJump>();
		playerJump.SpringJump();
		Render.sprite = EndSprite;
	}
}
