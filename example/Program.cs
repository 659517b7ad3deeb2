// The start, doing the engine's part: it builds the two scenes in code, with the values the
// scripts' public fields would get in the editor, and plays frames from lines typed on standard
// input, "N key key ..." (hold those keys for N frames; "LeftHorizontal=-1" sets that axis).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEditor;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program {

	static readonly string[] SOUNDS = { "jump", "coin", "theme1", "theme2", "die", "pause", "gameOver", "squish", "pipe", "levelClear", "kick", "stomp" };
	static readonly float[] SOUND_LENGTHS = { 0.5f, 0.5f, 90, 90, 3, 0.5f, 4, 0.5f, 1, 6, 0.5f, 0.5f };

	public static void Main () {
		Begin(0);
		string line;
		while (EditorApplication.isPlaying && (line = Console.ReadLine()) != null) {
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			for (int i = int.Parse(words[0]); i > 0 && EditorApplication.isPlaying; i--) {
				Input.Set(words.Skip(1).ToArray());
				Engine.Frame();
			}
			Console.WriteLine("{0:F2}s Mario {1} camera {2} | {3}", Time.time, GameObject.Find("Mario").transform.position,
				GameObject.Find("Main Camera").transform.position, string.Join(" | ", GUI.labels));
		}
		EditorApplication.isPlaying = false;
	}

	// Gives the layers and the scenes in build order, then starts play on one of them.
	public static void Begin (int scene) {
		LayerMask.names = new string[] { "Default", "Ground", "Pipe", "Smashable", "SmashableTurtle", "Wall", "Player", "NULL" };
		SceneManager.scenes = new List<KeyValuePair<string, Action>> {
			new KeyValuePair<string, Action>("Level 1-1", Level),
			new KeyValuePair<string, Action>("UnderGround 1-1", UnderGround)
		};
		Engine.Begin(scene);
	}

	static void Level () {
		Common(14, 45, 2);
		// Ground top at y 2, with a gap from x 34 to 37.
		Box("Ground", 12, 0.5f, 44, 3, "Ground");
		Box("Ground", 133.5f, 0.5f, 193, 3, "Ground");
		Goomba("Goomba0", 60);
		Goomba("Goomba1", 80);
		Box("Wall", 94, 2.75f, 1, 1.5f, "Wall");
		Box("Wall", 106, 2.75f, 1, 1.5f, "Wall");
		// A solid top to land on, over a smaller trigger body.
		GameObject turtle = Box("Turtle", 100, 2.6f, 1, 0.1f, "SmashableTurtle");
		turtle.GetComponent<BoxCollider2D>().offset = new Vector2(0, 0.55f);
		BoxCollider2D shell = turtle.AddComponent<BoxCollider2D>();
		shell.size = new Vector2(0.8f, 1);
		shell.isTrigger = true;
		turtle.AddComponent<Animator>();
		TurtleController turtleController = turtle.AddComponent<TurtleController>();
		turtleController.speed = 1;
		turtleController.whatIsWall = 1 << LayerMask.NameToLayer("Wall");
		turtleController.groundCheck = Child(turtle, -0.6f, 0);
		turtleController.groundCheckRadius = 0.1f;
	}

	static void UnderGround () {
		// Its coin blocks and entry pipe stand out of the way.
		Common(-40, -30, 3);
		Box("Ground", 15, 0.5f, 50, 3, "Ground");
		for (int i = 0; i < 19; i++) {
			GameObject coin = Box("Coin" + i, 8 + i, 2.5f, 0.5f, 0.5f, "Default", true);
			coin.AddComponent<Animator>();
			coin.AddComponent<FloatingCoins>();
		}
		Box("PipeMiddleG", 32, 3, 2, 2, "Default", true);
	}

	// What both scenes hold: the player, camera, coin blocks, pipe, sounds, HUD and serial port.
	static void Common (float coinBlocksX, float pipeX, int music) {
		GameObject mario = Box("Mario", 3, 2.5f, 0.8f, 1, "Player");
		mario.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
		mario.AddComponent<Animator>();
		mario.AddComponent<SpriteRenderer>();
		PlayerController player = mario.AddComponent<PlayerController>();
		player.groundCheck = Child(mario, 0, -0.5f);
		player.groundCheckRadius = 0.2f;
		player.whatIsGround = 1 << LayerMask.NameToLayer("Ground") | 1 << LayerMask.NameToLayer("Pipe") | 1 << LayerMask.NameToLayer("Wall");
		player.whatIsSmashable = 1 << LayerMask.NameToLayer("Smashable");
		player.whatIsSmashableTurtle = 1 << LayerMask.NameToLayer("SmashableTurtle");
		player.whatIsPipe = 1 << LayerMask.NameToLayer("Pipe");
		player.moveSpeed = 5;
		player.jumpHeight = 12;
		new GameObject("Main Camera").transform.position = new Vector3(9.80f, 5.38f, -10);
		for (int i = 0; i < 15; i++) {
			Box("EmptyCoinBlock" + i, coinBlocksX + i, 5, 1, 1, "Default", true).AddComponent<Animator>();
		}
		Box("PipeMiddle1", pipeX, 2.75f, 2, 1.5f, "Pipe").AddComponent<SpriteRenderer>();
		new GameObject("PipeTop1").AddComponent<SpriteRenderer>();
		GameObject sounds = new GameObject("Sounds");
		for (int i = 0; i < SOUNDS.Length; i++) {
			sounds.AddComponent<AudioSource>().clip = new AudioClip { name = SOUNDS[i], length = SOUND_LENGTHS[i] };
		}
		sounds.AddComponent<SoundEffects>();
		sounds.GetComponents<AudioSource>()[music].Play();
		GameGUI gui = new GameObject("GameGUI").AddComponent<GameGUI>();
		gui.centerStyle = new GUIStyle();
		gui.textY = 20;
		gui.textWidth = 100;
		gui.textHeight = 30;
		gui.lifeIcon = gui.CoinIcon = new Texture2D();
		new GameObject("SerialCommunication").AddComponent<SerialCommunication>();
	}

	// A goomba: a solid top to land on, over a smaller trigger body.
	static void Goomba (string name, float x) {
		GameObject goomba = new GameObject(name);
		goomba.transform.position = new Vector3(x, 2.5f);
		goomba.layer = LayerMask.NameToLayer("Smashable");
		CircleCollider2D body = goomba.AddComponent<CircleCollider2D>();
		body.radius = 0.4f;
		body.isTrigger = true;
		EdgeCollider2D top = goomba.AddComponent<EdgeCollider2D>();
		top.offset = new Vector2(0, 0.45f);
		top.size = new Vector2(1, 0.1f);
		goomba.AddComponent<Animator>();
		GoombaController controller = goomba.AddComponent<GoombaController>();
		controller.turnTime = 3;
		controller.speed = 1;
	}

	static GameObject Box (string name, float x, float y, float width, float height, string layer, bool isTrigger = false) {
		GameObject box = new GameObject(name);
		box.transform.position = new Vector3(x, y);
		box.layer = LayerMask.NameToLayer(layer);
		BoxCollider2D collider = box.AddComponent<BoxCollider2D>();
		collider.size = new Vector2(width, height);
		collider.isTrigger = isTrigger;
		return box;
	}

	static Transform Child (GameObject parent, float x, float y) {
		Transform child = new GameObject(parent.name + "Check").transform;
		child.parent = parent.transform;
		child.localPosition = new Vector3(x, y);
		return child;
	}
}
