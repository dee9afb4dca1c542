/*
 * Settings used throughout the language code. They define the supported languages, whose array
 * order defines each language's index in the manager and the dropdown. They also give the folders
 * under a Resources root that Resources.Load reads, and the matching paths under the project's
 * Assets folder. hasErrorMsg checks on disk that those Assets folders exist.
 */
using System.IO;
using UnityEngine;

namespace valsara.lang
{
  public static class langGrobalSetting
  {
    /// <summary>
    /// Index 0, English, is what the manager falls back to for a device language not in this list.
    /// </summary>
    public readonly static SystemLanguage[] ALL_LANGAGE = new SystemLanguage[] { SystemLanguage.English, SystemLanguage.Japanese };
    
    /// <summary>
    /// Builds one line per missing folder and returns the empty string when all four exist. The
    /// relative paths are resolved against the process's current directory.
    /// </summary>
    public static string hasErrorMsg
    {
      get
      {
        var stg = string.Empty;

        if (!Directory.Exists(SAVE_ROOT_DIR))
        {
          stg += string.Format("・{0}がありません\n", SAVE_ROOT_DIR);
        }
        if (!Directory.Exists(SAVE_ROOT_RESOUCES_DIR))
        {
          stg += string.Format("・{0}がありません\n", SAVE_ROOT_RESOUCES_DIR);
        }
        if (!Directory.Exists(SAVE_ROOT_SPRITE_DIR))
        {
          stg += string.Format("・{0}がありません\n", SAVE_ROOT_SPRITE_DIR);
        }
        if (!Directory.Exists(SAVE_ROOT_TXT_DIR))
        {
          stg += string.Format("・{0}がありません\n", SAVE_ROOT_TXT_DIR);
        }

        return stg;
      }
    }

    public readonly static string SAVE_ROOT_DIR             = string.Format("Assets/languageManager/Resources");
    
    public readonly static string RESOUCES_ROOT_DIR_NAME    = "languageData";
    /// <summary>
    /// These paths are relative to a Resources folder and are passed to Resources.Load with the
    /// language name added.
    /// </summary>
    public readonly static string RESOUCES_SETTING_DIR      = Path.Combine(RESOUCES_ROOT_DIR_NAME, "setting");
    public readonly static string RESOUCES_TXT_DIR          = Path.Combine(RESOUCES_ROOT_DIR_NAME, "txt");
    public readonly static string RESOUCES_SPRITE_DIR       = Path.Combine(RESOUCES_ROOT_DIR_NAME, "sprite");

    /// <summary>
    /// The same subfolders placed under SAVE_ROOT_DIR, which is where hasErrorMsg looks for them.
    /// </summary>
    public readonly static string SAVE_ROOT_RESOUCES_DIR    = Path.Combine(SAVE_ROOT_DIR, RESOUCES_ROOT_DIR_NAME);
    public readonly static string SAVE_ROOT_SPRITE_DIR      = Path.Combine(SAVE_ROOT_DIR, RESOUCES_SPRITE_DIR);
    public readonly static string SAVE_ROOT_TXT_DIR         = Path.Combine(SAVE_ROOT_DIR, RESOUCES_TXT_DIR);

    /// <summary>
    /// Key name only; nothing reads or writes it.
    /// </summary>
    public readonly static string SAVE_LANG_PP              = string.Format("languageManager_language_idx");

    //unityで使っているフォントはここから取れます
    public readonly static string UNITY_DEFAULT_FONT_NAME   = "Arial.ttf";
  }
}
