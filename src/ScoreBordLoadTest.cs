/*
 * Test hook: a button opens the score board under the canvas and logs "CLOSE" when it is closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreBordLoadTest : MonoBehaviour {
    [SerializeField]
    private Canvas cvs;
    [SerializeField]
    private Button btn;

    void Start () {
        btn.onClick.AddListener(ClickBtn);
	}

    private void ClickBtn()
    {
        var bord = ScoreBord.CreateAndShow(cvs.gameObject);
        bord.OnClickClose += () => { Debug.Log("CLOSE"); };
    }
}
