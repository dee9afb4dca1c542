/*
 * Lists the ALL_LANGAGE display names in array order, so an option index equals a language index.
 * Choosing an option only stages it as the manager's nextTargetLangIdx. Something else must call
 * changeLanguage to apply it, and when that happens the dropdown updates to show the applied
 * language.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Dropdown))]
public class langageDropDown : MonoBehaviour
{
  public int chooseIdx
  { 
    get; 
    private set; 
  }

  private Dropdown dropDown;

  // Use this for initialization
  void Start()
  {
    this.dropDown = this.GetComponent<Dropdown>();

    this.dropDown.options.Clear();
    for (int i = 0; i <valsara.lang.langGrobalSetting.ALL_LANGAGE.Length; ++i)
    {
      this.dropDown.options.Add(new Dropdown.OptionData() { text = valsara.lang.SystemLanguageEx.getLangStg(valsara.lang.langGrobalSetting.ALL_LANGAGE[i]) });
    }
    
    // Set before the listener is added, so this initial value does not reach valueChange.
    this.dropDown.value = languageManager.Instance.langageIdx;
    chooseIdx = languageManager.Instance.langageIdx;
    this.dropDown.RefreshShownValue();

    this.dropDown.onValueChanged.AddListener(this.valueChange);
    languageManager.Instance.OnChangeLangage += this.changeLangEvent;
  }

  private void OnDestroy()
  {
    // On quit the manager may already be gone.
    if (languageManager.Instance != null) languageManager.Instance.OnChangeLangage -= this.changeLangEvent;
  }

  private void valueChange(int targetIdx)
  {
    if (targetIdx == chooseIdx)
    {
      return;
    }

    chooseIdx = targetIdx;
    // This only stages the index, and the language stays the same until changeLanguage runs.
    languageManager.Instance.nextTargetLangIdx = chooseIdx;
  }

  private void changeLangEvent(SystemLanguage langage, int langageIdx)
  {
    // If this assignment raises onValueChanged, valueChange records the applied index, which
    // leaves nextTargetLangIdx equal to langageIdx.
    this.dropDown.value = languageManager.Instance.langageIdx;
    this.dropDown.RefreshShownValue();
  }
}
