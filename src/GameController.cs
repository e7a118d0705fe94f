using UnityEngine;

public class GameController : MonoBehaviour {

	public static GameController gc;
	public PlayerScript player;
	public Transform[] waypoints;
	
	// Set on waking: other scripts read it from their first Update.
	void Awake () {
		gc = this;
	}
}
