/*
 * Spawns and activates a copy of the assigned prefab at start.
 */
using UnityEngine;

public class GameOverLoadTest : MonoBehaviour
{

	[SerializeField] GameObject GameOverPrefab;

	void Start()
	{
		GameOverPrefab = Instantiate(GameOverPrefab);
		GameOverPrefab.SetActive (true);
	}
}
