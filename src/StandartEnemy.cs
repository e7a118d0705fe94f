/*
 * Runs a soldier that wanders, spots the player and shoots. Each frame Update looks up the player
 * once, then runs Aim or Idle according to the state string, checks line of sight within 50 units,
 * and refreshes animation speed, muzzle light and distance. Idle starts a timed coroutine that may
 * send the agent to a random waypoint. Sighting the player makes the agent chase the player's
 * position, and switches to aiming within shootDistance. Damage lowers health and ends in Death.
 */
using UnityEngine;
using System.Collections;

public class StandartEnemy : MonoBehaviour {

	private Animator anim;
	private NavMeshAgent nav;
	public bool dead, seen;
	public Transform shotPos;
	public Light shootLight;
	public float distance, shootTimer;
	public Transform head;
	public AudioSource gunAudio;
	public AudioClip shotSound;
	public AudioSource stepAudio;
	public AudioClip[] steps;
	public bool guard, waitForNewtarget;
	private Transform player;
	private Vector3 targetPos;
	public int health = 100;
	public string state = "idle";
	private int shootDistance = 15;
	private int seeDistance = 25;
	
	void Awake () {
		anim = GetComponent<Animator>();
		nav = GetComponent<NavMeshAgent>();
	}
	
	void Start () {
		targetPos = transform.position;
		state = "idle";
	}
	
	void Update () {
	
		if(dead){
			return;
		}
		
		// The lookup happens only once, and that frame does nothing else.
		if(!player){
			player = GameController.gc.player.transform;
			return;
		}
		
		switch(state){
			case "aim":
				Aim();
				break;
			default:
				Idle();
				break;
		}
		
		// distance is from the previous frame, because it is refreshed only at the end of Update.
		// Losing sight after being seen sends the agent to the last known position.
		if(distance < 50){
			if(CanSeePlayer()){
				StopAllCoroutines();
				waitForNewtarget = false;
			}else{
				state = "idle";
				if(seen){
					seen = false;
					nav.SetDestination(targetPos);
				}
			}
		}
		
		anim.SetFloat("speed", nav.velocity.magnitude);
		shootLight.intensity = Mathf.Lerp(shootLight.intensity, 0, Time.deltaTime * 10);
		distance = Vector3.Distance(transform.position, player.position);
		Debug.DrawLine(head.position, targetPos + new Vector3(0,2,0), Color.red);
	}
	
	void Idle(){
		anim.SetBool("aim", false);
		if(guard){
			return;
		}
		
		// waitForNewtarget stops a second coroutine from starting while one is still waiting.
		if(nav.remainingDistance <= nav.stoppingDistance && !waitForNewtarget){
			StartCoroutine("NewTarget");
		}
	}
	
	IEnumerator NewTarget(){
		waitForNewtarget = true;
		yield return new WaitForSeconds(Random.Range(3f,10f));
		
		// Range(0,100) gives 0 to 99, so about half the waits pick a waypoint. Otherwise the agent
		// stays, and Idle starts another wait.
		if(Random.Range(0,100) >= 50){
			targetPos = GameController.gc.waypoints[Random.Range(0, GameController.gc.waypoints.Length)].transform.position;
			nav.SetDestination(targetPos);
		}
		
		waitForNewtarget = false;
	}
	
	bool CanSeePlayer(){
		RaycastHit hit;
		Vector3 dir = player.position + new Vector3(0,2,0) - head.position;
		
		// The player must lie within 80 degrees of the head's forward. A ray from 1 unit up must
		// hit something within 25 units, and that hit must be tagged Player.
		if(Vector3.Angle(dir, head.forward) < 80 && Physics.Raycast(transform.position + new Vector3(0,1,0), dir, out hit, seeDistance) && hit.collider.CompareTag("Player")){
			Debug.DrawLine(head.position, hit.point, Color.green);
			targetPos = player.position;
			
			if(state != "aim"){
				Seen(targetPos);
				if(distance <= shootDistance){
					state = "aim";
				}
			}
			
			StopAllCoroutines();
			return true;
		}
		
		return false;
	}
	
	public void Seen(Vector3 pos){
		StopAllCoroutines();
		waitForNewtarget = false;
		targetPos = pos;
		nav.SetDestination(targetPos);
		seen = true;
	}
	
	void Aim(){
		anim.SetBool("aim", true);
		
		// Aiming ends only past 15.5 units, while aiming starts at 15 or less, so the state does
		// not flicker at the edge.
		if(distance > shootDistance + 0.5f){
			state = "idle";
		}
		
		nav.Stop();
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(player.position - transform.position), Time.deltaTime * 30);
		
		shootTimer += Time.deltaTime;
		RaycastHit hit;
		// More than a second after the last shot, a forward ray that hits the player sets the
		// shoot trigger. Anything else in the way drops back to idle. Only Shoot resets
		// shootTimer.
		if(shootTimer > 1 && Physics.Raycast(shotPos.position, transform.TransformDirection(Vector3.forward), out hit, shootDistance)){
			if(hit.collider.CompareTag("Player")){
				anim.SetTrigger("shoot");
			}else{
				state = "idle";
			}
		}
	}
	
	void Shoot(){
		gunAudio.PlayOneShot(shotSound);
		shootTimer = 0;
		shootLight.intensity = 2;
		
		RaycastHit hit;
		if(Physics.Raycast(shotPos.position, transform.TransformDirection(Vector3.forward), out hit, shootDistance)){
			PoolController.pc.solidShotHit.Spawn(hit.point, Quaternion.LookRotation(shotPos.position - hit.point));
			
			if(hit.collider.CompareTag("Player")){
				hit.collider.GetComponent<PlayerScript>().Damage(20, shotPos.TransformDirection(Vector3.forward));
			}
		}
	}
	
	public void Damage(int d, Vector3 dir){
		health -= d;
		
		if(health <= 0){
			// The shot direction set against facing picks the fall side. A shot travelling against
			// the facing, from the front, gives -1, and one from behind gives 1.
			float side = Vector3.Dot(transform.TransformDirection(Vector3.forward), dir);
			if(side < 0){
				side = -1;
			}else{
				side = 1;
			}
			Death(side);
		}else{
			anim.SetTrigger("damage");
		}
	}
	
	void Death(float dir){
		dead = true;
		StopAllCoroutines();
		anim.SetFloat("deathDir", dir);
		anim.SetBool("death", true);
		// Disabling the component stops Update from then on, and navigation, collision and physics
		// are switched off too.
		enabled = false;
		nav.enabled = false;
		collider.enabled = false;
		rigidbody.isKinematic = true;
	}
	
	void Step(){
		stepAudio.PlayOneShot(steps[Random.Range(0, steps.Length)]);
	}
}
