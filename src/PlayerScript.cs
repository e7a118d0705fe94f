using UnityEngine;

public class PlayerScript : MonoBehaviour {

	public int health = 100;
	public string state = "idle";
	
	void Update () {
		// Holding the right mouse button aims.
		state = Input.GetMouseButton(1) ? "aim" : "idle";
	}
	
	public void Damage(int d, Vector3 dir){
		health -= d;
		
		if(health <= 0){
			// As a soldier's death: soldiers no longer see or hit it.
			state = "dead";
			enabled = false;
			collider.enabled = false;
		}
	}
}
