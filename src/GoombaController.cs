/*
 * Moves a goomba back and forth, reversing direction every turnTime ticks of a one-second timer,
 * and kills it when PlayerController reports that the player's feet are on its collider. A touch
 * from the object named Mario sets the shared hasHitMario flag, which PlayerController reads to
 * start a death.
 */
using UnityEngine;

public class GoombaController : MonoBehaviour {
	
	public static bool hasHitMario = false;
	
	private int patrolTime = 0;
	private Animator animator;
	private bool isMoving = false;
	private bool isDying = false;
	
	public int turnTime;
	public int speed;
	
	void Start () {
		animator = GetComponent<Animator>();
	}
	
	void Update () {
		if(!PlayerController.isPaused) {
			if(!isDying) {
				Patrol();
			}
			Die();
		}
	}
	
	private void Patrol() {
		if(!isMoving) {
			isMoving = true;
			// Each PatrolTimer tick counts one second. After turnTime ticks, it flips speed and
			// clears isMoving, so the next Patrol call restarts the timer.
			InvokeRepeating("PatrolTimer", 0.0f, 1.0f);
		} else if (isMoving){
			transform.Translate(-1*speed*Time.deltaTime, 0, 0);
		}
	}
	
	private void PatrolTimer() {
		patrolTime++;
		if(patrolTime == turnTime) {
			speed = speed * -1;
			patrolTime = 0;
			isMoving = false;
			CancelInvoke();
		}
	}
	
	private void Die() {
		// Only the goomba under the player's feet is smashed.
		bool isSmashed = PlayerController.isSmashing && PlayerController.smashedCollider.gameObject == gameObject;
		if(isSmashed && !isDying) {
			GetComponent<CircleCollider2D>().enabled = false;
			GetComponent<EdgeCollider2D>().enabled = false;
			if(!SoundEffects.squish.isPlaying) SoundEffects.squish.Play();
			isDying = true;
			// Moving it off its layer and destroying it one second later lets the squish animation
			// run first.
			gameObject.layer = LayerMask.NameToLayer("NULL");
			Destroy(gameObject, 1.0f);
		}
		animator.SetBool("isSmashing", isSmashed);
	}
	
	private void OnTriggerEnter2D(Collider2D col) {
		if(col.name == "Mario" && !hasHitMario) {
			hasHitMario = true;
			GetComponent<CircleCollider2D>().enabled = false;
			GetComponent<EdgeCollider2D>().enabled = false;
		}
	}
	
	private void OnTriggerExit2D() {
		hasHitMario = false;
	}
}
