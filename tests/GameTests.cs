/*
 * Plays the game's scenes under xUnit through the engine's frame loop. Begin resets the scripts'
 * static fields and starts a scene, Run sets the held keys with Input.Set and advances
 * Engine.Frame, and Place moves the player directly to a spot between runs. Tests assert on
 * positions, velocities, static counters, playing sounds and the HUD labels GUI kept from the last
 * frame. The scripts' statics and Engine's single object list are shared by every test, which is
 * why parallel runs are turned off and each test opens with Begin.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEditor;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's scenes frame by frame and reads the scripts' own state.
public class GameTests {

	/// <summary>
	/// Looked up by name each time, because a scene load clears Engine's objects and builds a new
	/// Mario; a kept reference would point at a destroyed object.
	/// </summary>
	static GameObject Mario { get { return GameObject.Find("Mario"); } }
	static Rigidbody2D Body { get { return Mario.GetComponent<Rigidbody2D>(); } }

	// Puts back the scripts' statics, then starts play on a scene.
	static void Begin (int scene = 0) {
		// SceneManager.Load rebuilds only objects, so these statics would carry one test's pause,
		// death or game over into the next unless they are reset here.
		PlayerController.isSmashing = PlayerController.isSmashingTurtle = PlayerController.isOverPipe = PlayerController.isBouncing = false;
		PlayerController.isDying = PlayerController.isPaused = PlayerController.isGameOver = false;
		GameGUI.numberOfCoins = 0;
		GameGUI.numberOfLives = 3;
		GoombaController.hasHitMario = TurtleController.hasHitMario = false;
		SerialCommunication.accValue = SerialCommunication.previousAccValue = 0;
		// Engine.Begin loads the scene at once, so Mario and the sounds exist when this returns.
		Program.Begin(scene);
	}

	/// <summary>
	/// The same keys go in every frame; Input.Set moves the last frame's set into before, so a key
	/// held across consecutive frames counts for GetKeyDown only on the first of them.
	/// </summary>
	static void Run (int frames, params string[] keys) {
		for (int i = 0; i < frames; i++) {
			Input.Set(keys);
			Engine.Frame();
		}
	}

	/// <summary>
	/// Mario has no parent, so localPosition is his world position; his velocity is left unchanged.
	/// </summary>
	static void Place (float x, float y) { Mario.transform.position = new Vector3(x, y); }

	[Fact]
	public void HoldingDRunsRightAndTheCameraFollowsOnlyPastTheStart () {
		Begin();
		Transform camera = GameObject.Find("Main Camera").transform;
		Run(20, "d");
		// At 0.02 s per frame and speed 5 he gains 0.1 a frame, so 20 frames from x 3 end near 5,
		// short of the camera's 9.80, and the camera must not have moved yet.
		Assert.InRange(Mario.transform.position.x, 4, 9.8f);
		Assert.Equal(9.80f, camera.position.x);
		Run(60, "d");
		Assert.True(Mario.transform.position.x > 9.8f);
		Assert.Equal(new Vector3(Mario.transform.position.x, 5.38f, -10), camera.position);
	}

	[Fact]
	public void RunningTurnsThePlayerAndSDoublesTheSpeed () {
		Begin();
		Run(2, "d");
		Assert.Equal(5, Body.velocity.x);
		Assert.Equal(1, Mario.transform.localScale.x);
		Assert.Equal(5, Mario.GetComponent<Animator>().GetFloat("Speed"));
		Run(2, "a");
		Assert.Equal(-5, Body.velocity.x);
		Assert.Equal(-1, Mario.transform.localScale.x);
		Run(2, "a", "s");
		Assert.Equal(-10, Body.velocity.x);
		// An axis is given as name=value; Input.Set lowercases key names, matching how GetKey
		// lowercases KeyCode.Joystick1Button2.
		Run(2, "LeftHorizontal=-1", "joystick1button2");
		Assert.Equal(10, Body.velocity.x);
	}

	[Fact]
	public void JumpingOnlyFromTheGround () {
		Begin();
		Run(5);
		Run(1, "uparrow");
		// After five frames he rests with his box bottom on the ground top at 2, so the press
		// gives a vertical speed of 12.
		Assert.Equal(12, Body.velocity.y);
		Assert.True(SoundEffects.jump.isPlaying);
		Assert.True(Mario.GetComponent<Animator>().GetBool("Grounded"));
		Run(10);
		Run(1, "uparrow");
		// Gravity of 30 removes 0.6 from vertical speed each frame, so a second press in the air
		// must not put it back to 12.
		Assert.True(Body.velocity.y < 12);
		Assert.False(Mario.GetComponent<Animator>().GetBool("Grounded"));
		Run(60);
		// Landing snaps the collider bottom onto the ground top at 2, which puts his centre at
		// 2.5.
		Assert.Equal(2.5f, Mario.transform.position.y, 2);
	}

	[Fact]
	public void ACoinBlockPaysOnceAndTheHudCountsIt () {
		Begin();
		// EmptyCoinBlock0 sits at x 14 with its bottom at 4.5; a jump at speed 12 rises 144 / 60 =
		// 2.4, which takes his top from 3 up to 5.4, into the block.
		Place(14, 2.5f);
		Run(20, "uparrow");
		Assert.Equal(1, GameGUI.numberOfCoins);
		Assert.True(SoundEffects.coin.isPlaying);
		Assert.True(GameObject.Find("EmptyCoinBlock0").GetComponent<Animator>().GetBool("hasHitCoinBlock"));
		Run(40);
		Run(20, "uparrow");
		Assert.Equal(1, GameGUI.numberOfCoins);
		// The labels are coins then lives, each written as X and the count.
		Assert.Equal(new[] { "X1", "X3" }, GUI.labels);
	}

	[Fact]
	public void AFloatingCoinAddsOneAndIsGone () {
		// Scene 1 puts Coin0 at x 8; walking right from 7 for ten frames moves his right edge from
		// 7.4 to 8.4, past the coin's left edge at 7.75.
		Begin(1);
		Place(7, 2.5f);
		Run(10, "d");
		Assert.Equal(1, GameGUI.numberOfCoins);
		Assert.True(SoundEffects.coin.isPlaying);
		Assert.Null(GameObject.Find("Coin0"));
	}

	[Fact]
	public void AGoombaTurnsIsStompedAndHurtsFromTheSide () {
		Begin();
		GoombaController goomba = GameObject.Find("Goomba0").GetComponent<GoombaController>();
		// 150 frames are 3 seconds, the goomba's turnTime.
		Run(150);
		Assert.Equal(-1, goomba.speed);
		Place(goomba.transform.position.x, 5);
		Run(20);
		Assert.True(SoundEffects.squish.isPlaying);
		Assert.True(Body.velocity.y > 0);
		Assert.NotNull(GameObject.Find("Goomba0"));
		Run(50);
		Assert.Null(GameObject.Find("Goomba0"));
		Assert.NotNull(GameObject.Find("Goomba1"));
		Assert.Equal(3, GameGUI.numberOfLives);
		Begin();
		Place(58, 2.5f);
		Run(20, "d");
		Assert.Equal(2, GameGUI.numberOfLives);
		Assert.True(PlayerController.isDying);
	}

	[Fact]
	public void ATurtleTurnsAtAWallSlidesWhenStompedAndHurts () {
		Begin();
		GameObject turtle = GameObject.Find("Turtle");
		turtle.transform.position = new Vector3(95.5f, 2.6f);
		// A slow frame runs two physics steps; the turtle still turns once at the wall.
		MethodInfo physicsStep = typeof(TurtleController).GetMethod("FixedUpdate", BindingFlags.Instance | BindingFlags.NonPublic);
		for (int i = 0; i < 30; i++) {
			physicsStep.Invoke(turtle.GetComponent<TurtleController>(), null);
			Run(1);
		}
		Assert.Equal(-1, turtle.transform.localScale.x);
		// This extra turtle's speed is never set, so it must stay 0, showing that a stomp changes
		// only the stomped turtle.
		GameObject other = new GameObject("Turtle1");
		other.AddComponent<Animator>();
		other.AddComponent<TurtleController>().groundCheck = other.transform;
		Place(turtle.transform.position.x, 5);
		Run(20);
		Assert.Equal(10, turtle.GetComponent<TurtleController>().speed);
		Assert.Equal(0, other.GetComponent<TurtleController>().speed);
		Assert.True(SoundEffects.stomp.isPlaying);
		Assert.True(Body.velocity.y > 0);
		Begin();
		Place(98, 2.5f);
		Run(20, "d");
		Assert.Equal(2, GameGUI.numberOfLives);
	}

	[Fact]
	public void FallingCostsALifeAndGameOverStartsANewGame () {
		Begin();
		// x 35.5 lies in the gap between the ground boxes, which end at 34 and start again at 37.
		Place(35.5f, 2.5f);
		Run(40);
		Assert.Equal(2, GameGUI.numberOfLives);
		Assert.True(SoundEffects.die.isPlaying);
		Assert.False(SoundEffects.theme1.isPlaying);
		AudioSource gameOver = SoundEffects.gameOver;
		Run(150);
		Assert.False(gameOver.isPlaying);
		Assert.Equal(3, Mario.transform.position.x);
		Assert.Equal(2.5f, Mario.transform.position.y, 2);
		Assert.Equal(new[] { "X0", "X2" }, GUI.labels);
		Run(10, "d");
		Assert.True(Mario.transform.position.x > 3);

		// With one life left the next fall ends the game; GAME OVER appears only after a delay,
		// and 200 frames later a new game shows 0 coins and 3 lives.
		GameGUI.numberOfLives = 1;
		GameGUI.numberOfCoins = 5;
		Place(35.5f, 2.5f);
		Run(40);
		Assert.True(PlayerController.isGameOver);
		Assert.DoesNotContain("GAME OVER", GUI.labels);
		Run(160);
		Assert.True(SoundEffects.gameOver.isPlaying);
		Assert.Contains("GAME OVER", GUI.labels);
		Run(200);
		Assert.Equal(new[] { "X0", "X3" }, GUI.labels);
		Run(10, "d");
		Assert.True(Mario.transform.position.x > 3);
	}

	[Fact]
	public void PauseFreezesThePlayerAndTheEnemies () {
		Begin();
		Run(5);
		Run(1, "p");
		Assert.True(SoundEffects.pause.isPlaying);
		Assert.Contains("PAUSED", GUI.labels);
		Vector3 goomba = GameObject.Find("Goomba0").transform.position, turtle = GameObject.Find("Turtle").transform.position;
		Run(20, "d");
		Assert.Equal(3, Mario.transform.position.x);
		Assert.Equal(goomba, GameObject.Find("Goomba0").transform.position);
		Assert.Equal(turtle, GameObject.Find("Turtle").transform.position);
		Run(1, "p");
		Assert.DoesNotContain("PAUSED", GUI.labels);
		Run(10, "d");
		Assert.True(Mario.transform.position.x > 3);
	}

	[Fact]
	public void ThePipeLeadsUnderGroundAndTheExitPipeBack () {
		Begin();
		Run(5);
		Run(1, "downarrow");
		Assert.False(SoundEffects.pipe.isPlaying);
		// Standing on PipeMiddle1, whose top is at 3.5, is where downarrow must play the pipe
		// sound, unlike the earlier press at x 3.
		Place(45, 4.5f);
		Run(20);
		Run(1, "downarrow");
		Assert.True(SoundEffects.pipe.isPlaying);
		Run(45);
		// The new scene loads at the end of a frame, somewhere between 45 and 55 frames after the
		// press.
		Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
		Run(10);
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		Place(30, 2.5f);
		Run(10, "d");
		Assert.True(SoundEffects.pipe.isPlaying);
		Run(40);
		// Runs single frames until the exit pipe has loaded Level 1-1, up to 20.
		for (int i = 0; i < 20 && SceneManager.GetActiveScene().buildIndex == 1; i++) Run(1);
		Assert.Equal(new Vector3(174.94f, 3.188f), Mario.transform.position);
		Place(35.5f, 2.5f);
		Run(190);
		Assert.Equal(3, Mario.transform.position.x);
	}

	[Fact]
	public void TheFlagpoleEndsPlay () {
		Begin();
		Place(211, 2.5f);
		Run(10, "d");
		Assert.True(SoundEffects.levelClear.isPlaying);
		Assert.False(SoundEffects.theme1.isPlaying);
		// Play is expected to end between 280 and 310 frames after the clear, 5.6 to 6.2 seconds.
		Run(280);
		Assert.True(EditorApplication.isPlaying);
		Run(30);
		Assert.False(EditorApplication.isPlaying);
	}

	[Fact]
	public void TheTwelveSoundsTakeTheirRolesInOrder () {
		Begin();
		Run(1);
		AudioSource[] roles = { SoundEffects.jump, SoundEffects.coin, SoundEffects.theme1, SoundEffects.theme2, SoundEffects.die, SoundEffects.pause,
			SoundEffects.gameOver, SoundEffects.squish, SoundEffects.pipe, SoundEffects.levelClear, SoundEffects.kick, SoundEffects.stomp };
		// Assert.Equal compares the arrays item by item, so each role must be the source created
		// at that place in Common's order.
		Assert.Equal(GameObject.Find("Sounds").GetComponents<AudioSource>(), roles);
	}

	static void Write (Stream controller, string bytes) {
		// Each char becomes one byte, so "4" is sent as its ASCII digit.
		foreach (char b in bytes) controller.WriteByte((byte)b);
		controller.Flush();
	}

	// A virtual serial pair stands in for the controller: COM3 for the game, "controller" to write to.
	[Fact]
	public void TheSerialControllerPlaysThroughCOM3 () {
		// socat links two pseudo-terminals as COM3 and controller in a temporary folder, which
		// then becomes the working directory so the relative names find the links.
		string folder = Directory.CreateTempSubdirectory().FullName, back = Environment.CurrentDirectory;
		Process socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=COM3 pty,raw,echo=0,link=controller") { WorkingDirectory = folder });
		try {
			Environment.CurrentDirectory = folder;
			// Waits up to 100 times 50 ms for socat to create both links.
			for (int i = 0; i < 100 && !(File.Exists("COM3") && File.Exists("controller")); i++) Thread.Sleep(50);
			using (FileStream controller = new FileStream("controller", FileMode.Open, FileAccess.Write)) {
				Begin();
				Run(1);
				Assert.True(SerialCommunication.sp.IsOpen);
				Write(controller, "4");
				Run(3);
				Assert.Equal(5, Body.velocity.x);
				Write(controller, "5");
				Run(3);
				Assert.Equal(10, Body.velocity.x);
				// Several bytes in one write are read over the following frames, and the test
				// expects them to leave the game paused.
				Write(controller, "07777");
				Run(8);
				Assert.True(PlayerController.isPaused);
				Assert.Contains("PAUSED", GUI.labels);
				Write(controller, "07");
				Run(4);
				Assert.False(PlayerController.isPaused);
				Write(controller, "0");
				Run(2);
				// Setting this to false sends OnApplicationQuit to every enabled script, after
				// which the port is expected closed.
				EditorApplication.isPlaying = false;
				Assert.False(SerialCommunication.sp.IsOpen);
			}
		} finally {
			// The working directory is put back before socat is stopped and the folder deleted.
			Environment.CurrentDirectory = back;
			socat.Kill();
			socat.WaitForExit();
			Directory.Delete(folder, true);
		}
	}
}
