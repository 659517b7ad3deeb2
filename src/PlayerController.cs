using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour {

	public static bool isSmashing = false;
	public static bool isSmashingTurtle = false;
	// The colliders under the player's feet, so only the enemy stomped on is smashed.
	public static Collider2D smashedCollider = null;
	public static Collider2D smashedTurtleCollider = null;
	public static bool isOverPipe = false;
	public static bool isDying = false;
	public static bool isPaused = false;
	public static bool isGameOver = false;
	public static bool isBouncing = false;
	
	/// <summary>
	/// Static so it survives scene loads; Awake uses it once to place the player at the underground
	/// exit when the overground level reloads, then clears it.
	/// </summary>
	private static bool isUnderGround = false;
	
	private const float INITIAL_Z = -10;
	private const float INITIAL_Y = 5.38f;
	private const float INITIAL_X = 9.80f;
	private const float OUTOFBOUNDS_Y = -2.45f;
	private const float FLAGPOLE = 211.68f;
	private const float ENDOFLEVELBOUNDS = 218.27f;
	
	//Constants for Arduino Communication
	private const int DEFAULT = 48;
	private const int JUMP = 49;
	private const int DUCK = 2;
	private const int LEFT = 51; /* ASCII value for "3" */
	private const int RIGHT = 52;
	private const int FASTRIGHT = 53;
	private const int FASTLEFT = 54;
	private const int PAUSE = 55;
	private const int DOWN = 56;
	
	private int NUMBEROFCOINBLOCKS = 15;
	private bool grounded = true;
	private bool levelIsFinished = false;
	
	public float groundCheckRadius;
	public Transform groundCheck;
	public LayerMask whatIsGround;
	public LayerMask whatIsSmashable;
	public LayerMask whatIsSmashableTurtle;
	public LayerMask whatIsPipe;

	public float moveSpeed;
	private float moveVelocity;
	public float jumpHeight;
	
	private Vector3 initialPosition;
	private Vector3 initialCamera;
	
	private GameObject mainCamera;
	private GameObject currentObject;
	
	private GameObject pipeMiddle1;
	private GameObject pipeTop1;

	private Animator animator;
	
	private GameObject[] coinBlocks;
	private Animator[] coinBlockAnimators;
	private bool[] hasHitCoinBlocks;
	
	public Vector3 cameraLocation;
	
	void Awake () {
		if(isUnderGround) {
			transform.position = new Vector3(174.94f, 3.188f);
			isUnderGround = false;
		}
	}
	
	// Use this for initialization
	void Start () {

		// Blocks must be named EmptyCoinBlock0 to EmptyCoinBlock14; a missing one throws here.
		coinBlocks = new GameObject[NUMBEROFCOINBLOCKS];
		coinBlockAnimators = new Animator[NUMBEROFCOINBLOCKS];
		hasHitCoinBlocks = new bool[NUMBEROFCOINBLOCKS];
		for(int i = 0; i < NUMBEROFCOINBLOCKS; i++) {
		coinBlocks[i] = GameObject.Find("EmptyCoinBlock" + i.ToString());
		coinBlockAnimators[i] = coinBlocks[i].GetComponent<Animator>();
		hasHitCoinBlocks[i] = false;
		}
		
		mainCamera = GameObject.Find("Main Camera");
		pipeMiddle1 = GameObject.Find("PipeMiddle1");
		pipeTop1 = GameObject.Find("PipeTop1");
		animator = GetComponent<Animator>();
	}
	
	//check if the player is on the ground during the fixed update
	void FixedUpdate () {
		// All four checks use the same circle at the feet, each against its own layer mask.
		grounded = Physics2D.OverlapCircle(groundCheck.position, groundCheckRadius, whatIsGround);
		isSmashing = smashedCollider = Physics2D.OverlapCircle(groundCheck.position, groundCheckRadius, whatIsSmashable);
		isSmashingTurtle = smashedTurtleCollider = Physics2D.OverlapCircle(groundCheck.position, groundCheckRadius, whatIsSmashableTurtle);
		isOverPipe = Physics2D.OverlapCircle(groundCheck.position, groundCheckRadius, whatIsPipe);
		// A stomp sets isBouncing, which PlayerJump consumes in the next Update to give a jump
		// without input.
		if(isSmashing || isSmashingTurtle){ // condition to check when the player hits a smashable object, it will bounce back without jumping
			isBouncing = true; 
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!(isPaused || isDying)){
			PlayerJump();
			PlayerMove();
			FollowPlayer();
			DownPipe();
			CompleteLevel();
		}
		// Death, pause and game-over run even when paused or dying, so the game can be unpaused
		// and a death can finish.
		PlayerDie();
		PauseGame();
		GameOver();
	}
	
	private void PlayerJump() {
		if(Input.GetKeyDown(KeyCode.UpArrow) || SerialCommunication.accValue == JUMP || isBouncing || Input.GetKeyDown(KeyCode.Joystick1Button1)){
			if(grounded || isBouncing){
				GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, jumpHeight);
				SoundEffects.jump.Play();
			}
		}
		animator.SetBool("Grounded", grounded);
		// Cleared after every call, so one stomp gives a single bounce.
		isBouncing = false;
	}
	
	private void PlayerMove() {
		moveVelocity = 0;
		// A negative stick axis moves right here. Keyboard, serial and gamepad are checked
		// together; if both directions are held, left wins because it is assigned last.
		if(Input.GetKey("d") || SerialCommunication.accValue == RIGHT || SerialCommunication.accValue == FASTRIGHT || Input.GetAxis("LeftHorizontal") < 0){	//Check input from keyboard and arduino and gamepad
			if(Input.GetKey("s") || SerialCommunication.accValue == FASTRIGHT || Input.GetKey(KeyCode.Joystick1Button2)){	//speed up the player when holding down s
				moveVelocity = 2*moveSpeed;
			}
			else{
				moveVelocity = moveSpeed;
			}
		}
		if(Input.GetKey("a") || SerialCommunication.accValue == LEFT || SerialCommunication.accValue == FASTLEFT || Input.GetAxis("LeftHorizontal") > 0){
			if(Input.GetKey("s") || SerialCommunication.accValue == FASTLEFT || Input.GetKey(KeyCode.Joystick1Button2)){
				moveVelocity = -2*moveSpeed;
			}
			else{
				moveVelocity = -1*moveSpeed;
			}
		}
		GetComponent<Rigidbody2D>().velocity = new Vector2(moveVelocity, GetComponent<Rigidbody2D>().velocity.y);
		animator.SetFloat("Speed", Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x)); // speed of player for the animator
		//Flip the player around cause of sprite orientation
		if(GetComponent<Rigidbody2D>().velocity.x > 0){
			transform.localScale = new Vector3(1,1,1);
		}
		else if(GetComponent<Rigidbody2D>().velocity.x < 0){
			transform.localScale = new Vector3(-1,1,1);
		}
	}
	
	private void FollowPlayer() {
		// The camera follows only once the player passes the start X, so it never scrolls left of
		// the starting view.
		if(transform.position.x > INITIAL_X) {
			cameraLocation = new Vector3(transform.position.x, INITIAL_Y, INITIAL_Z);
			mainCamera.transform.position = cameraLocation;
		}
	}
	
	//method for player interaction with gameobjects that have collider2D and isTrigger property activated
	private void OnTriggerEnter2D(Collider2D objectCollider) {
		for(int i = 0; i < NUMBEROFCOINBLOCKS; i++){
			// hasHitCoinBlocks stops a block from paying out more than once.
			if(!hasHitCoinBlocks[i] && objectCollider.name == coinBlocks[i].name) {
				SoundEffects.coin.Play();
				hasHitCoinBlocks[i] = true;
				coinBlockAnimators[i].SetBool("hasHitCoinBlock", hasHitCoinBlocks[i]);
				GameGUI.numberOfCoins++;
			}
		}

		if(objectCollider.name == "PipeMiddleG") {
			SoundEffects.pipe.Play();
			GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
			objectCollider.GetComponent<BoxCollider2D>().enabled = false;
			GetComponent<SpriteRenderer>().sortingOrder = 0;
			// Delayed one second so the pipe sound plays; LoadAboveGround cancels the repeat after
			// its first run.
			InvokeRepeating("LoadAboveGround", 1, 1);
		}
	}
	
	private void PlayerDie() {
		// Entered once per death, because isDying blocks repeats until the die sound ends.
		if((GetComponent<Transform>().position.y <= OUTOFBOUNDS_Y || GoombaController.hasHitMario || TurtleController.hasHitMario) 
		&& !isDying && !isGameOver) {
			SoundEffects.theme1.Stop();
			SoundEffects.die.Play();
			GoombaController.hasHitMario = false;
			TurtleController.hasHitMario = false;
			isDying = true;
			animator.SetBool("isDying", isDying);
			GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
			GameGUI.numberOfLives--;
			if(GameGUI.numberOfLives <= 0) {
				isGameOver = true;
			}
		}
		// When the die sound finishes, the level reloads unless lives are gone. In that case the
		// game-over sound plays, and GameOver waits for it, then resets lives and coins.
		if(!SoundEffects.die.isPlaying && isDying) {
			isDying = false;
			if(!isGameOver) {
				SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
			} else {
				SoundEffects.gameOver.Play();
			}
		}
	}
	
	private void PauseGame() {
		if(Input.GetKeyDown(KeyCode.P) || SerialCommunication.accValue == PAUSE) {
			// With serial input, pause toggles only when the previous byte was DEFAULT, so a held
			// pause byte does not toggle every frame.
			if(Input.GetKeyDown(KeyCode.P) || SerialCommunication.previousAccValue == DEFAULT) {
				isPaused = !isPaused;
				SoundEffects.pause.Play();
				if(isPaused) {
					GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
				} else {
					GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
					// This overwrites None, so unpausing leaves only rotation frozen.
					GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
				}
			}
		}
	}
	
	private void GameOver() {
		if(isGameOver && !isDying) {
			if(!SoundEffects.gameOver.isPlaying) {
				GameGUI.numberOfLives = 3;
				GameGUI.numberOfCoins = 0;
				isGameOver = false;
				SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);				
			}
		}	
	}
	
	private void DownPipe() {
		if((Input.GetKeyDown(KeyCode.DownArrow) || SerialCommunication.accValue == DOWN) && isOverPipe) {
			SoundEffects.pipe.Play();
			// Only X is frozen, so the player can sink into the pipe while its collider is off and
			// the pipe sprites draw in front.
			GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX;
			pipeMiddle1.GetComponent<BoxCollider2D>().enabled = false;
			pipeMiddle1.GetComponent<SpriteRenderer>().sortingOrder = 6;
			pipeTop1.GetComponent<SpriteRenderer>().sortingOrder = 7;
			InvokeRepeating("LoadUnderGround", 1, 1);
		}
	}
	
	private void LoadUnderGround() {
		SceneManager.LoadScene("UnderGround 1-1");
		CancelInvoke();
	}
	
	private void LoadAboveGround() {
		isUnderGround = true;
		SceneManager.LoadScene("Level 1-1");
		CancelInvoke();
	}
	
	private void CompleteLevel() {
		if(GetComponent<Transform>().position.x >= FLAGPOLE && !levelIsFinished) {
			levelIsFinished = true;
			SoundEffects.theme1.Stop();
			SoundEffects.levelClear.Play();
		}
		if(levelIsFinished && !SoundEffects.levelClear.isPlaying) {
			// Ends play mode only; this relies on UnityEditor, so it runs only inside the editor.
			#if UNITY_EDITOR
			EditorApplication.isPlaying = false;
			#endif
		}
	}
}
