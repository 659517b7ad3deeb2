/*
 * When any trigger collider touches this object, it plays the shared coin sound, adds one to the
 * GUI coin count and destroys itself.
 */
using UnityEngine;

public class FloatingCoins : MonoBehaviour {
	
	private const int NUMBER_OF_COINS = 19;
	
	GameObject[] coins;
	Animator[] coinAnimators;
	
	void Start () {
		coins = new GameObject[NUMBER_OF_COINS];
		coinAnimators = new Animator[NUMBER_OF_COINS];
		for (int i = 0; i < NUMBER_OF_COINS; i++) {
			// Expects objects named Coin0 to Coin18; if one is missing, the next line throws.
			coins[i] = GameObject.Find("Coin" + i.ToString());
			coinAnimators[i] = coins[i].GetComponent<Animator>();
		}	
	}
		
	void Update () {
		
	}
	
	private void OnTriggerEnter2D(Collider2D col) {
		SoundEffects.coin.Play();
		GameGUI.numberOfCoins++;
		Destroy(gameObject);
	}
}
