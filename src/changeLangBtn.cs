/*
 * On each click of the required Button, asks languageManager to apply the language index it
 * currently holds as nextTargetLangIdx.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class changeLangBtn : MonoBehaviour
{
	private Button btn;

	private void Start ()
  {
    this.btn = this.GetComponent<Button>();
    this.btn.onClick.AddListener(this.clickBtn);
	}
	
  private void clickBtn()
  {
    languageManager.Instance.changeLanguage();
  }
}
