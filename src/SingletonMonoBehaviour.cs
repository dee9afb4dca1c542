/*
 * Generic singleton base: Instance caches the object found in the scene on first use, and Awake
 * keeps the first instance and destroys the GameObjects of later duplicates.
 */
using UnityEngine;

/// <summary>
/// MonoBehaviourのシングルトン基底クラス。
/// Resourcesフォルダは不要。
/// </summary>
public class SingletonMonoBehaviour <T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
  protected static T instance = null;
    
  public static T Instance {
    get {
      if( instance == null ) {
        instance = (T)FindObjectOfType (typeof(T));
        if( instance == null ) {
          // Instance still returns null after this warning, so callers must handle a missing
          // object.
          Debug.LogWarning( typeof(T) + "is nothing");
        }
      }
      return instance;
    }
  }

  protected virtual void Awake()
  {
    if( instance == null ) {
      instance = (T)this;
    } else if ( instance != this ) {
      Destroy(gameObject);
      return;
    }
  }

}
