using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Test helper that makes this object the dialog parent that yesNobox.Create needs.
/// </summary>
public class loadYesNoBoxTest : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
		yesNobox.wrapObject = this.gameObject;
		yield return new WaitForSeconds (5f);
        
        
	}
	
	/// <summary>
	/// Shows a two-button dialog that logs each choice. Nothing calls it.
	/// </summary>
	void yesNoBoxLoad(){
		yesNobox yn = yesNobox.Create ();
		yn.setText ("テストだよーーん\nテストだよーん","OK","NO");
		yn.OnClickYes += () =>{ Debug.Log("CLICK YES");};
		yn.OnClickNo  += () =>{ Debug.Log("CLICK NO");};	
	}
	
}
