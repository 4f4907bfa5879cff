/*
 * Shows the application version in a text label at start, if one is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class Version : MonoBehaviour {

	public Text textVersion;

	// Use this for initialization
	void Start () {
		if (textVersion != null)
			textVersion.text = "v. " + Application.version;
	}
}
