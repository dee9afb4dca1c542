/*
 * Restyles a Text component's font and size for the current language without touching its text.
 * Start applies the style once and then again on every OnChangeLangage event, and OnDestroy
 * unsubscribes. A per-language entry in uniqFontSetting overrides the language setting's default
 * font and size.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class langDefaultTxtLoader : MonoBehaviour
{
  [SerializeField]
  private valsara.lang.langFontData[] uniqFontSetting = null;

  private Text txtRender;
  private int  originalFontSize;

  private void Awake()
  {
    this.txtRender = this.GetComponent<Text>();

    // The authored size is kept so each language multiplies the original rather than the last
    // result. For example, 20 with a 1.5 scale stays 30 after any number of switches.
    this.originalFontSize = this.txtRender.fontSize;
  }

  private void Start()
  {
    languageManager.Instance.OnChangeLangage += this.changeLang;
    changeLang(languageManager.Instance.langage, languageManager.Instance.langageIdx);
  }

  private void OnDestroy()
  {
    // On quit the manager may already be gone.
    if (languageManager.Instance != null) languageManager.Instance.OnChangeLangage -= this.changeLang;
  }

  public void changeLang(SystemLanguage lang, int langIdx)
  {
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

    // A size of exactly 1.0 counts as unset, so a per-language entry can't force 1.0 when the
    // language default differs.
    if (size == 1.0f)
    {
      size = languageManager.Instance.langageSetting.defaultSize;
    }

    if (lngFont == null)
    {
      lngFont = languageManager.Instance.langageSetting.defaultFont;
    }

    this.txtRender.font = lngFont;
    this.txtRender.fontSize = Mathf.FloorToInt(  this.originalFontSize * size);
  }
}
