/*
 * A component whose Start is empty, so it does nothing.
 */
using UnityEngine;

public class RotetePhone : MonoBehaviour {

	void Start () {
		
	}
	
}
