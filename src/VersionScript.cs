/*
 * Shows this build's version, then downloads a number from url. If that number is higher than
 * thisVersion, the label becomes an update notice, which any key press hides.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class VersionScript : MonoBehaviour {

	public string url;
	public GUIText versionGUI;
	
	public float curVersion, thisVersion = 0.05f;
	
	IEnumerator Start () {
		
		
		versionGUI.text = "V " + thisVersion;
		
		WWW www = new WWW(url);
        
		yield return www;
		
        if (www.error == null)  {             
			// Invariant culture reads the decimal point as a period whatever the system locale.
			curVersion = float.Parse(www.text, CultureInfo.InvariantCulture);
			
			if(curVersion > thisVersion){
				versionGUI.enabled = true;
				enabled = true;
				versionGUI.text = "An Updated version is available on downloads.example/shot-aground-download";
			}
		}
		
	}
	
	void Update () {
	
		if(Input.anyKeyDown){
			versionGUI.enabled = false;
			enabled = false;
		}
	}
}
