using UnityEngine;

public class PoolController : MonoBehaviour {

	public static PoolController pc;
	public Pool bigGunFire, solidShotHit;
	
	void Awake () {
		pc = this;
	}
}

public class Pool {

	public GameObject[] objects;
	private int next;
	
	// Takes the objects in turn, so firing never runs out.
	public void Spawn(Vector3 pos, Quaternion rot){
		GameObject g = objects[next];
		next = (next + 1) % objects.Length;
		g.transform.position = pos;
		g.transform.rotation = rot;
		g.SetActive(true);
	}
}
