/*
 * Swings a turret toward a random yaw: a looping coroutine picks a new heading every one to three
 * seconds and fires on about three rolls in ten, while Update eases the rotation toward that
 * heading.
 */
using UnityEngine;
using System.Collections;

public class BigGun : MonoBehaviour {

	public float targetY;
	public Transform shotPos;
	public AudioSource shotAudio;
	public AudioClip shotClip;
	
	// Use this for initialization
	void Start () {
		
		startTargeting();
	}
	
	// Update is called once per frame
	void Update () {
	
	transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(270,targetY,0), Time.deltaTime * 3);
	
	}
	
	public void startTargeting(){
		StartCoroutine("newTarget");
	}
	
	IEnumerator newTarget(){
		
		while(true){
			yield return new WaitForSeconds(Random.Range(1f,3f));
			targetY = Random.Range(0,360);
			
			// Range(0,100) gives 0 to 99, so 70 to 99 is 30 of 100 outcomes.
			if(Random.Range(0,100)>= 70){
				Shoot();
			}
			
			yield return null;
		}
	}
	
	public void TargetShip(){
		// Halting the loop holds targetY at 200 until startTargeting runs again.
		StopAllCoroutines();
		targetY = 200;
	}
	
	public void Shoot(){
		
		PoolController.pc.bigGunFire.Spawn(shotPos.position, shotPos.rotation);
		shotAudio.PlayOneShot(shotClip);
		
	}
}
