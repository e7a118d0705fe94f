/*
 * Shows the listed HUD objects only while the player aims, and eases the second one's local x
 * toward -0.05; things needs two or more entries.
 */
using UnityEngine;

public class TrommelHUDController : MonoBehaviour {

	public GameObject[] things;
	
	void Update () {
	
		foreach(GameObject g in things){
			if(GameController.gc.player.state == "aim"){
				g.SetActive(true);
			}else{
				g.SetActive(false);
			}
			
		}
	
		things[1].transform.localPosition = new Vector3(Mathf.Lerp(things[1].transform.localPosition.x,-0.05f, Time.deltaTime * 2),things[1].transform.localPosition.y, things[1].transform.localPosition.z);
	}
}
