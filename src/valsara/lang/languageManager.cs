/*
 * A persistent singleton that holds the current language with its text table, sprite set and
 * setting asset, and serves lookups through getTxt and getSprite. Start chooses the device
 * language. changeLanguage applies nextTargetLangIdx in this order: it reloads the assets, drops
 * destroyed auto loaders, pushes new text and sprites to the rest, raises OnChangeLangage, and
 * then unloads unused assets. Loading comes first so every receiver reads the new language.
 */
using System;
using System.Linq;
using UnityEngine;

namespace valsara.lang
{
  [Serializable]
  public class langMeta
  {
    public int id;

    public langMeta(int id = 0)
    {
      this.id = id;
    }

    public bool isSameObj(langMeta meta)
    {
      // Ids alone decide a match, and meta must not be null.
      if (this.id != meta.id)
      {
        return false;
      }

      return true;
    }
  }

  [Serializable]
  public class langTxtContent
  {
    public langMeta meta;
    public string txt;
  }

  public class langTxtContents : ScriptableObject
  {
    public System.Collections.Generic.List<langTxtContent> contents;
  }

  public class langSpritesInDir : ScriptableObject
  {
    public System.Collections.Generic.List<Sprite> sprites;
  }

  [Serializable]
  public class langSetting : ScriptableObject
  {
    public SystemLanguage lang;

    public Font defaultFont;
    /// <summary>
    /// Used as a multiplier of each Text's authored font size.
    /// </summary>
    public float defaultSize = 1.0f;
  }

  [Serializable]
  public class langFontData
  {
    public SystemLanguage targetLang;
    public Font font;
    /// <summary>
    /// The value 1.0 is treated by the loaders as "no override".
    /// </summary>
    public float size = 1.0f;
  }
}

public class languageManager : SingletonMonoBehaviour<languageManager>
{
  //イベント用
  public event Action<SystemLanguage, int> OnChangeLangage = (a, b) => { };

  [HideInInspector]
  public int nextTargetLangIdx = 0;

  private valsara.lang.langTxtContents txtContents;
  private valsara.lang.langSpritesInDir spriteContents;

  /// <summary>
  /// Loaders are added as they start; those whose objects are gone are dropped when the language
  /// changes.
  /// </summary>
  private System.Collections.Generic.List<valsara.lang.IAutolangTxtLoader> autoTxtLoaders = new System.Collections.Generic.List<valsara.lang.IAutolangTxtLoader>();
  private System.Collections.Generic.List<valsara.lang.IAutolangSpriteLoader> autoSpriteLoaders = new System.Collections.Generic.List<valsara.lang.IAutolangSpriteLoader>();

  public SystemLanguage langage
  { 
    get;
    private set;
  }

  public int langageIdx
  {
    get;
    private set;
  }

  public valsara.lang.langSetting langageSetting
  {
    get;
    private set;
  }

  public void setLoader(valsara.lang.IAutolangTxtLoader loader)
  {
    this.autoTxtLoaders.Add(loader);
  }

  public void setLoader(valsara.lang.IAutolangSpriteLoader loader)
  {
    this.autoSpriteLoaders.Add(loader);
  }

  protected override void Awake()
  {
    base.Awake();
    // The manager survives scene loads, so loaders in later scenes register with this same
    // instance.
    DontDestroyOnLoad(this.gameObject);
  }

  private void Start()
  {
    // Until these loads run, txtContents and spriteContents are null, and getTxt or getSprite
    // would throw.
    initarize(-1);
    loadTxtData();
    loadSpriteData();
  }

  private void initarize(int idx)
  {
    this.langageIdx = idx;
    // With -1 the device language is used; one not in ALL_LANGAGE falls back to the first.
    this.langage = this.langageIdx == -1 ? Application.systemLanguage : valsara.lang.langGrobalSetting.ALL_LANGAGE[this.langageIdx];
    // For example, a Korean device gets index 0 and English.
    if (this.langageIdx == -1)
    {
      this.langageIdx = getLangageIdx(langage);
      this.langage = getLangageType(this.langageIdx);
    }
    // The staged index matches the applied one, so changeLanguage does nothing until something
    // stages another index.
    this.nextTargetLangIdx = langageIdx;
  }

  public void changeLanguage()
  {
    // For example, with langageIdx 1, a staged 1 or -1 returns here without reloading.
    if (nextTargetLangIdx <= -1 || this.langageIdx == nextTargetLangIdx)
    {
      return;
    }

    initarize(nextTargetLangIdx);
    loadTxtData();
    loadSpriteData();
    // The cast to UnityEngine.Object lets Unity's == treat destroyed components as null, so
    // loaders whose objects are gone get removed.
    this.autoTxtLoaders.RemoveAll(x => (x as UnityEngine.Object) == null);
    this.autoSpriteLoaders.RemoveAll(x => (x as UnityEngine.Object) == null);

    for (int i = 0; i < this.autoTxtLoaders.Count; ++i)
    {
      var txt = this.getTxt(this.autoTxtLoaders[i].Meta);
      // Null or empty text is skipped, so that loader keeps the previous language's text.
      if (!string.IsNullOrEmpty(txt))
      {
        this.autoTxtLoaders[i].changeLang(this.langage, txt);
      }
    }

    for (int i = 0; i < this.autoSpriteLoaders.Count; ++i)
    {
      var spc = this.getSprite(this.autoSpriteLoaders[i].spriteName);

      if (spc != null)
      {
        this.autoSpriteLoaders[i].changeLang(this.langage, spc);
      }
    }

    if (this.OnChangeLangage != null)
    {
      this.OnChangeLangage(this.langage, this.langageIdx);
    }

    // Runs after every receiver has switched to the new assets, so the previous language's tables
    // can be released.
    Resources.UnloadUnusedAssets();
  }

  public string getTxt(valsara.lang.langMeta meta)
  {
    // Returns the first entry with a matching id, or null when there is none.
    return this.txtContents.contents.Where(x => x.meta.isSameObj(meta)).Select(x => x.txt).FirstOrDefault();
  }

  private void loadTxtData()
  {
    this.txtContents = Resources.Load<valsara.lang.langTxtContents>(valsara.lang.SystemLanguageEx.getResoucesPath(this.langage, valsara.lang.langContentType.txt));
    this.langageSetting = Resources.Load<valsara.lang.langSetting>(valsara.lang.SystemLanguageEx.getResoucesPath(this.langage, valsara.lang.langContentType.setting));

    // The fallback font is written onto the loaded setting object in memory, so later reads of
    // defaultFont see it.
    if (this.langageSetting.defaultFont == null)
    {
      this.langageSetting.defaultFont = Resources.GetBuiltinResource(typeof(Font), valsara.lang.langGrobalSetting.UNITY_DEFAULT_FONT_NAME) as Font;
    }
  }

  public Sprite getSprite(string spriteName)
  {
    // The name must match exactly, and the first matching sprite is returned, or null when none
    // matches.
    return this.spriteContents.sprites.Where(x => x.name == spriteName).FirstOrDefault();
  }

  private void loadSpriteData()
  {
    this.spriteContents = Resources.Load<valsara.lang.langSpritesInDir>(valsara.lang.SystemLanguageEx.getResoucesPath(this.langage, valsara.lang.langContentType.sprite));
  }
  
  private int getLangageIdx(SystemLanguage lang)
  {
    // A language not in ALL_LANGAGE gives 0, the first one.
    return valsara.lang.langGrobalSetting.ALL_LANGAGE.Select((p, i) => new { Content = p, Index = i }).Where(ano => ano.Content == lang).Select(ano => ano.Index).FirstOrDefault();
  }

  private SystemLanguage getLangageType(int idx)
  {
    return valsara.lang.langGrobalSetting.ALL_LANGAGE[idx];
  }
}
