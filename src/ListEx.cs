using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Extension
/// </summary>
public static class ListEx {

  //拡張する場合は、staticクラスにstaticメソッド
  /// <summary>
  /// リストをシャッフルして返す
  /// </summary>
  /// <typeparam name="T"></typeparam>
  /// <param name="list">this</param>
  /// <returns>result</returns>
  public static List<T> Shuffle<T>(this List<T> list)
  {
    // Shuffles in place and returns the same list, swapping every index with a random one from
    // itself to the end, so every order is equally likely. An empty list comes back unchanged.
    for (int i = 0; i < list.Count; i++)
    {
      T val = list[i];
      // ランダムにインデックスを決定
      var rnd = Random.Range(i, list.Count);
      // 決まったインデックスの要素と現在値を入替
      list[i] = list[rnd];
      list[rnd] = val;
    }
    // シャッフルされたリストを返す
    return list;
  }
}
