/*
 * Turns on the player's auto-fire for 13 seconds through the first PlayerAttack found, on the
 * player itself or else on a direct child, and then deactivates the item.
 */
using UniRx;
using UnityEngine;

public class AutoBulletItem : ItemBase, IUsableItem {
	static readonly float EFFECT_TIME = 13f;

	public void Use(Player player) {

		var playerAttack = player.GetComponent<PlayerAttack>();
		if (playerAttack != null) {
			playerAttack.AutoBulletActive(true, EFFECT_TIME);
			Active(false);
		}
		else {
			var playerTransform = player.gameObject.transform;
			foreach (Transform child in playerTransform) {
				playerAttack = child.GetComponent<PlayerAttack>();
				if (playerAttack != null) {
					playerAttack.AutoBulletActive(true, EFFECT_TIME);
					Active(false);
					break;
				}
			}
		}
	}
}
