/*
 * Fetches localized strings by langMeta id in three ways. The langTxtLoader component registers
 * with the manager, which pushes new text to it on language changes, and it restyles font and size
 * the same way langDefaultTxtLoader does. langTxtLoaderAry fills a caller's string array by index.
 * langTxtLoaderInScript caches one string and fetches it on demand.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class langTxtLoader : MonoBehaviour,valsara.lang.IAutolangTxtLoader
{
  [SerializeField]
  private valsara.lang.langMeta meta;

  [SerializeField]
  private valsara.lang.langFontData[] uniqFontSetting = null;

  public valsara.lang.langMeta Meta
  {
    get
    {
      return this.meta;
    }
  }

  private Text txtRender;
  private int originalFontSize;

  private void Awake()
  {
    this.txtRender = this.GetComponent<Text>();
    
    this.originalFontSize = this.txtRender.fontSize;
  }

  private void Start()
  {
    languageManager.Instance.setLoader(this);
    // The first text is set straight from getTxt, so a missing id gives null here. The manager's
    // later pushes skip null or empty text.
    changeLang(languageManager.Instance.langage, languageManager.Instance.getTxt(this.meta));
  }

  public void changeLang(SystemLanguage lang, string txt)
  {
    this.txtRender.text = txt;

    changeFont();
  }

  private void changeFont()
  {
    Font lngFont = null;
    float size = 1.0f;

    if (this.uniqFontSetting != null && this.uniqFontSetting.Length > 0)
    {
      var data = uniqFontSetting.Where(x => x.targetLang == languageManager.Instance.langage).FirstOrDefault();
      if (data != null) 
      {
        lngFont = data.font;
        size = data.size;
      }
    }

    // A size of exactly 1.0 means unset and falls through to the language's default size.
    if (size == 1.0f)
    {
      size = languageManager.Instance.langageSetting.defaultSize;
    }

    if (lngFont == null)
    {
      lngFont = languageManager.Instance.langageSetting.defaultFont;
    }

    this.txtRender.font = lngFont;
    // The product is rounded down. For example, 24 × 0.8 = 19.2 gives a font size of 19.
    this.txtRender.fontSize = Mathf.FloorToInt(  this.originalFontSize * size);
  }
}

public class langTxtLoaderAry
{
  private string[]                     souces;
  private valsara.lang.langMeta[]     setting;

  public void initarize(valsara.lang.langMeta[] setting, ref string[] souces)
  {
    this.setting = setting;
    this.souces = souces;
    languageManager.Instance.OnChangeLangage += this.change;
    change(languageManager.Instance.langage, languageManager.Instance.langageIdx);
  }

  private void change(SystemLanguage lang, int langIdx)
  {
    // Entries are paired by index, so souces needs at least setting.Length elements or the write
    // below throws.
    for (int i = 0; i < this.setting.Length; ++i)
    {
      if (this.setting[i] == null)
      {
        continue;
      }

      var txt = languageManager.Instance.getTxt(this.setting[i]);

      // When the id is missing, the element keeps its previous string.
      if (txt != null)
      {
        this.souces[i] = txt;
      }
    }
  }
}

public class langTxtLoaderInScript
{
  private valsara.lang.langMeta meta;
  private string txt = string.Empty;
  private languageManager subscribed;

  public langTxtLoaderInScript(valsara.lang.langMeta meta)
  {
    this.meta = meta;
  }

  public string load()
  {
    // Subscribes on the first call, when subscribed is null, and again whenever Instance is a
    // different manager object. Clearing the cache forces a fresh fetch from that manager.
    if (this.subscribed != languageManager.Instance)
    {
      this.subscribed = languageManager.Instance;
      this.subscribed.OnChangeLangage += this.change;
      this.txt = string.Empty;
    }

    // The empty string is the "not loaded" marker, so a text that is empty is fetched again on
    // every call. If getTxt returned null, txt stays null and load returns null until the next
    // change.
    if (this.txt == string.Empty)
    {
      change(languageManager.Instance.langage, languageManager.Instance.langageIdx);
    }

    return txt;
  }

  private void change(SystemLanguage lang, int langIdx)
  {
    // The event is raised after the manager has reloaded its tables, so this reads the new
    // language.
    this.txt = languageManager.Instance.getTxt(this.meta);
  }
}
