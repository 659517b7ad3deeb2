/*
 * Draws the heads-up display on each GUI pass: the coin and life counts with their icons, read
 * from static counters that other scripts change, plus a centred PAUSED or GAME OVER banner driven
 * by PlayerController's static flags. Start must lay out the rectangles before OnGUI uses them.
 */
using UnityEngine;

public class GameGUI : MonoBehaviour
{
	public static int numberOfCoins = 0;
	public static int numberOfLives = 3;

	public GUIStyle centerStyle;
	public int textY, textWidth, textHeight;
	private int textX;
	
	private float pauseWidth = 0.5f;
	private float pauseHeight = 0.5f;
	
	private Rect pausePosition;
	private Rect lifePosition;
	private Rect coinPosition;
	
	public int lifeIconWidth, lifeIconHeight;
	
	public Texture2D lifeIcon;
	public Texture2D CoinIcon;
	
	void Start () {
		// The text X is the screen width minus the label width, 30% of the screen width and 50
		// pixels; for example, a width of 1000 and a textWidth of 100 give 1000-100-300-50 = 550.
		textX = Screen.width - textWidth - (int)(Screen.width * 0.3f) - 50;

		pausePosition.x = Screen.width * (1 - pauseWidth)/2;
		pausePosition.y = Screen.height * (1 - pauseHeight)/2;
		pausePosition.width = Screen.width*pauseWidth;
		pausePosition.height = Screen.height*pauseHeight;
		
		lifePosition.x = textX + 50;
		lifePosition.y = textY;
		lifePosition.width = 20;
		lifePosition.height = 20;

		coinPosition.x = textX - 20;
		coinPosition.y = textY;
		coinPosition.width = 20;
		coinPosition.height = 20;
		
		centerStyle.alignment = TextAnchor.MiddleCenter;
	}

	void OnGUI ()
	{
		GUI.color = Color.white;
		GUI.Label(new Rect(textX, textY, textWidth, textHeight), "X" + numberOfCoins);
		GUI.Label(new Rect(textX+75, textY, textWidth, textHeight), "X" + numberOfLives);
		GUI.DrawTexture(lifePosition, lifeIcon);
		GUI.DrawTexture(coinPosition, CoinIcon);
		
		if(PlayerController.isPaused && !PlayerController.isGameOver) {
			GUI.Label(pausePosition, "PAUSED", centerStyle);
		}
		
		// GAME OVER appears only after the dying phase ends, which is when the die sound stops.
		if(PlayerController.isGameOver && !PlayerController.isDying) {
			GUI.Label(pausePosition, "GAME OVER", centerStyle);
		}
	}
}
