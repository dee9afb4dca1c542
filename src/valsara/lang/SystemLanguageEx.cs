/*
 * Extension methods on SystemLanguage that give a display name and build Resources paths. Five
 * languages get native names and the rest use the enum name. Both path builders end with the enum
 * name, so each language's asset must be named after its SystemLanguage member.
 */
using System.IO;
using UnityEngine;

namespace valsara.lang
{
  public static class SystemLanguageEx
  {
    public static string getLangStg(this SystemLanguage lang)
    {
      switch (lang)
      {
        case SystemLanguage.Japanese:
          return "日本語";
        case SystemLanguage.ChineseSimplified:
          return "簡体中文";
        case SystemLanguage.ChineseTraditional:
          return "繁体中文";
        case SystemLanguage.Korean:
          return "한국어";
        case SystemLanguage.Thai:
          return "ภาษาไทย";
        default:
          return lang.ToString();
      }
    }

    public static string getResoucesPath(this SystemLanguage lang, string targetPath)
    {
      // For example, Japanese with "font" gives languageData, font and Japanese joined with the
      // platform separator.
      var dirPath = Path.Combine(langGrobalSetting.RESOUCES_ROOT_DIR_NAME, targetPath);
      return Path.Combine(dirPath, lang.ToString());
    }

    public static string getResoucesPath(this SystemLanguage lang, langContentType type)
    {
      // A type that matches no case leaves this empty, and Path.Combine then returns just the
      // language name.
      var next = string.Empty;

      switch (type)
      {
        case langContentType.setting:
          next = langGrobalSetting.RESOUCES_SETTING_DIR;
          break;
        case langContentType.txt:
          next = langGrobalSetting.RESOUCES_TXT_DIR;
          break;
        case langContentType.sprite:
          next = langGrobalSetting.RESOUCES_SPRITE_DIR;
          break;
      }

      return Path.Combine(next, lang.ToString());
    }
  }
}
