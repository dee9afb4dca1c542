/*
 * An enemy that any Damage call removes by destroying its object.
 */
using UnityEngine;

public class BrushEnemy : MonoBehaviour, IEnemy {
	public void Damage() {
		Destroy(gameObject);
	}
}
