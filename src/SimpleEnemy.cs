/*
 * Pools enemies in a static list shared by every instance. CreateAndShow reuses the first inactive
 * enemy or instantiates the prefab loaded from Resources, then places it, gives it its sprites and
 * activates it. Activating shows the GameObject and starts a coroutine that cycles the sprites.
 * Damage or falling below the screen bottom deactivates the enemy, returning it to the pool.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// シンプルな敵
/// </summary>
public class SimpleEnemy : MonoBehaviour, IEnemy
{
    [SerializeField] private SpriteRenderer render;

    /// <summary>プール</summary>
    private static List<SimpleEnemy> enemys;

    private Sprite[] sprites;
    private float AnimeSpeed;

    /// <summary>リソースパス</summary>
    private static readonly string RESOUCES_PREFAB_PATH = "SimpleEnemy";

    /// <summary>プレハブ</summary>
    private static GameObject prefab;

    /// <summary>
    /// アクティブかのフラグ
    /// </summary>
    public bool isActive { get; private set; }

    /// <summary>
    /// ダメージ処理を行う
    /// </summary>
    public void Damage() => Active(false);


    /// <summary>
    /// オブジェクト作って表示
    /// </summary>
    public static void CreateAndShow(Sprite[] sprites, float AnimeSpeed, Vector3 pos, Quaternion rotate)
    {
        if (enemys == null) enemys = new List<SimpleEnemy>();
        // Null when the list is empty or all enemies are active.
        var show_enemy = enemys.FirstOrDefault((x) => !x.isActive);

        if (show_enemy != null)
        {
            show_enemy.SetUpAndACtive(sprites, AnimeSpeed, pos, rotate);
        }
        else
        {
            // Loaded on first need and cached in the static field.
            if (prefab == null) prefab = Resources.Load<GameObject>(RESOUCES_PREFAB_PATH);

            // Spawned at the origin because SetUpAndACtive moves it straight after.
            var obj = Instantiate(prefab, Vector3.zero, Quaternion.identity);
            var item = obj.GetComponent<SimpleEnemy>();
            item.SetUpAndACtive(sprites, AnimeSpeed, pos, rotate);
            enemys.Add(item);
        }
    }

    /// <summary>
    /// セットアップしてオブジェクトをアクティブにする
    /// </summary>
    private void SetUpAndACtive(Sprite[] sprites, float AnimeSpeed, Vector3 pos, Quaternion rotate)
    {
        gameObject.transform.position = pos;
        gameObject.transform.rotation = rotate;
        this.sprites = sprites;
        this.AnimeSpeed = AnimeSpeed;

        Active(true);
    }

    /// <summary>
    /// 画面下に出たら非アクティブにする
    /// </summary>
    private  void Update()
    {
        // Only runs while the GameObject is active, so pooled enemies are not checked.
        if(transform.position.y < ScreenUtil.screenBottomY)
        {
            Active(false);
        }
    }

    /// <summary>
    /// アクティブにする
    /// </summary>
    private void Active(bool isActive)
    {
        this.isActive = isActive;

        gameObject.SetActive(isActive);

        Animation(isActive);
    }

    /// <summary>
    /// アニメ
    /// </summary>
    private void Animation(bool isAnime)
    {
        // Deactivation stops the loop, so a later reactivation runs a single fresh one.
        if (!isActive) StopAllCoroutines();

        // With zero or one sprite no loop starts, and the renderer keeps its current sprite.
        if (sprites.Length == 0 || sprites.Length == 1) return;

        if (isActive) StartCoroutine(loopAnim());
    }

    /// <summary>
    /// Destroying any instance drops the whole shared list, so the next CreateAndShow starts a new
    /// one.
    /// </summary>
    private void OnDestroy() => enemys = null;

    private IEnumerator loopAnim()
    {
        var WaitTime = new WaitForSeconds(AnimeSpeed);

        int Idx = 0;

        while (true)
        {
            render.sprite = sprites[Idx];
            Idx++;

            // With three sprites the order is 0, 1, 2, 0, and so on.
            if (Idx >= sprites.Length) Idx = 0;

            yield return WaitTime;
        }
    }
}
