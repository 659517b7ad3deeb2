using UnityEngine;

public class TurtleController : MonoBehaviour {
	
	public static bool hasHitMario = false;
	
	private bool hasHitWall = false;
	private bool hasChangedDirection = true;
	private Animator animator;
	
	public int turnTime;
	public int speed;
	public Collider2D[] boxColliders;
	public LayerMask whatIsWall;
	public Transform groundCheck;
	public float groundCheckRadius;
	
	void Start () {
		animator = GetComponent<Animator>();
		// The array holds the components found. Kill and OnTriggerEnter2D use indexes 0 and 1, so
		// at least two BoxCollider2D are required.
		boxColliders = gameObject.GetComponents<BoxCollider2D>();
	}
	
	private void FixedUpdate() {
		// The check circle is tested against the wall mask. Direction flips once, when a contact
		// starts, even if it lasts several physics steps.
		bool wasHittingWall = hasHitWall;
		hasHitWall = Physics2D.OverlapCircle(groundCheck.position, groundCheckRadius, whatIsWall);
		if(hasHitWall && !wasHittingWall) {
			hasChangedDirection = !hasChangedDirection;
		}
	}

	// Update is called once per frame
	void Update () {
		if(!PlayerController.isPaused) {
			Patrol();
			Stomp();
		}
	}
	
	private void Patrol() {
		if(hasChangedDirection) {
			transform.Translate(-1*speed*Time.deltaTime, 0, 0);
			transform.localScale = new Vector3(1,1,1);
		}
		else if(!hasChangedDirection) {
			transform.Translate(speed*Time.deltaTime, 0, 0);
			transform.localScale = new Vector3(-1,1,1);
		}
	}
	
	private void Kill() {
		if(boxColliders[1].name == "Goomba0") {
			PlayerController.isSmashing = true;
		}
	}

	
	private void Stomp() {
		// Only the turtle under the player's feet is stomped.
		bool isSmashed = PlayerController.isSmashingTurtle && PlayerController.smashedTurtleCollider.gameObject == gameObject;
		if(isSmashed) {
			if(!SoundEffects.stomp.isPlaying) {
				SoundEffects.stomp.Play();
			}
			// A stomp sets speed to 10 so the shell slides; nothing here sets it back.
			speed = 10;
		}
		animator.SetBool("isSmashingTurtle", isSmashed);
	}
	
	private void OnTriggerEnter2D(Collider2D col) {
		if(col.name == "Mario" && !hasHitMario) {
			hasHitMario = true;
			boxColliders[0].enabled = false;
			boxColliders[1].enabled = false;
		}
	}
}
