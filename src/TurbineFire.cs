using UnityEngine;

public class TurbineFire : MonoBehaviour {

	public float timer;
	public Vector3 scale = new Vector3(25,25,25);
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	// Eases toward the latest random scale, so the flame flickers smoothly rather than jumping.
	transform.localScale = Vector3.Slerp(transform.localScale, scale, Time.deltaTime * 10);
		timer += Time.deltaTime;
		if(timer > 0.1f){
			// Only the x axis is re-randomized, ten times a second; y and z keep their starting
			// 25.
			scale = new Vector3(Random.Range(50f, 125f), scale.y, scale.z);
			timer = 0;
		}
	}
}
