/*
 * Hands out pooled items: GetItemClient returns null until its counter reaches 8, so the first
 * item comes on the ninth call and then on every ninth call after that. The item is placed 0.7
 * above the given position. ItemChooser picks from three pools: spring, barrier and auto-bullet.
 */
using UnityEngine;

public class ItemGenerator : MonoBehaviour {
	[SerializeField]
	SpringItem SpringPrefab;
	[SerializeField]
	BarrierItem BarrierPrefab;
	[SerializeField]
	AutoBulletItem AutoBulletPrefab;

	static readonly int APPEARANCE_PROBABILITY = 8; 
	static readonly int TAKE_SPRING_OTHER_INTERVAL_COUNT = 6;
	int itemCallCounter;
	int itemSpringCounter;

	ItemObjectPool[] Objects = new ItemObjectPool[3];

	void Awake() {
		Objects[0] = new ItemObjectPool(SpringPrefab);
		Objects[1] = new ItemObjectPool(BarrierPrefab);
		Objects[2] = new ItemObjectPool(AutoBulletPrefab);
	}

	public GameObject GetItemClient(Vector3 pos,Quaternion rotate) {
		GameObject returnItemObject = null;
		if (itemCallCounter >= APPEARANCE_PROBABILITY) {
			var item = ItemChooser();
			item.gameObject.transform.position = new Vector3(pos.x, pos.y + 0.7f, pos.z);
			item.gameObject.transform.rotation = rotate;
			item.Active(true);
			returnItemObject = item.gameObject;
			itemCallCounter = 0;
		}
		else {
			itemCallCounter++;
		}
		return returnItemObject;
	}

	ItemBase ItemChooser() {
		int idx = 0;
		// Counter values 0 to 6 give a spring, so the first seven choices are springs. After that,
		// the reset to 0 followed by the increment makes each cycle six springs and then one
		// barrier or auto-bullet picked at random from index 1 or 2.
		if (itemSpringCounter > TAKE_SPRING_OTHER_INTERVAL_COUNT) {
			idx = Random.Range(1, Objects.Length);
			itemSpringCounter = 0;
		}
		itemSpringCounter++;
		return Objects[idx].Get();
	}
}
