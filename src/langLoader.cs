/*
 * Loads one Resources asset of type T from the path built from targetDirName and the manager's
 * current language name. initarizeOneTime writes it once through the ref argument. initarize keeps
 * the callback and subscribes it to language changes, calls it right away, and calls it again
 * after every change.
 */
using System;
using UnityEngine;

[Serializable]
public class langLoader<T> where T : UnityEngine.Object
{
  private string targetDirName;
  private Action<T> callBack;

  public void initarizeOneTime(string targetDirName, ref T target)
  {
    this.targetDirName = targetDirName;
    target             = this.getData();
  }

  public void initarize(string targetDirName, Action<T> callBack)
  {
    this.targetDirName = targetDirName;
    this.callBack = callBack;
    languageManager.Instance.OnChangeLangage += this.changeTxt;
    this.callBack(this.getData());
  }

  private void changeTxt(SystemLanguage lang, int langIdx)
  {
    this.callBack(this.getData());
  }

  private T getData()
  {
    // For example, with directory "font" and language Japanese, the path joins languageData, font
    // and Japanese.
    return Resources.Load<T>(valsara.lang.SystemLanguageEx.getResoucesPath(languageManager.Instance.langage, targetDirName));
  }
}
