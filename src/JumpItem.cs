/*
 * Boosts the player's jump through PlayerJump, then removes itself and leaves a particle effect.
 */
using UnityEngine;

public class JumpItem : ItemBase, IUsableItem {
	public void Use(Player player) {
		var playerJump = player.GetComponent<PlayerJump>();
		playerJump.BoostJump();
		RemoveItem();
	}
}
