/*
 * Spawns enemies as the generation point climbs. Start reads the spacing from remote settings,
 * with 20 as the default, and then watches the point's height. Each time the height reaches
 * nextEnemyHeight, a random enemy setting is spawned 13 units higher at a random horizontal
 * offset, and the threshold moves up by the spacing.
 */
using System;
using UnityEngine;
using UniRx;

public class EnemyGenerator : MonoBehaviour {
	[SerializeField] EnemySeeting[] enemies;

	[Serializable]
	public class EnemySeeting {
		public string  Name;
		public float   AnimeSpeed;
		public Sprite[] Sprites;
	}

	float enemyHeight = 20;
	/// <summary>
	/// Starts at 0, so the first spawn happens as soon as the point's y is at or above zero.
	/// </summary>
	float nextEnemyHeight;

	const string enemyHeightKeyString = "EnemyHeight";

	void Start () {
		SetEnemyHeight();
		this.ObserveEveryValueChanged(_ => GameManager.Instance.GeneratePos.transform.position.y)
			.Where(y => y >= nextEnemyHeight)
			.Subscribe(x => {
				CreateEnemy();
				SetNextEnemyBarHeight(x);
			});
	}

	void SetEnemyHeight() {
		enemyHeight = RemoteSettings.GetFloat(enemyHeightKeyString, enemyHeight);
	}

	void SetNextEnemyBarHeight(float currentEnemyHeight){
		nextEnemyHeight = currentEnemyHeight + enemyHeight;
	}

	void CreateEnemy() {
		var enemySetting = enemies[UnityEngine.Random.Range(0, enemies.Length)];
		SimpleEnemy.CreateAndShow(enemySetting.Sprites, enemySetting.AnimeSpeed, new Vector3(
			GameManager.Instance.GeneratePos.transform.position.x + UnityEngine.Random.Range(ScreenUtil.screenLeftX, ScreenUtil.screenRightX), GameManager.Instance.GeneratePos.transform.position.y + 13, GameManager.Instance.GeneratePos.transform.position.z),
			GameManager.Instance.GeneratePos.transform.rotation);
	}
}
