/*
 * Exposes the AudioSource components on this object through static fields, so any script can play
 * a sound without holding a reference. Fields are assigned by component order, so at least twelve
 * sources must exist, in the order listed.
 */
using UnityEngine;

public class SoundEffects : MonoBehaviour {

	public static AudioSource jump;
	public static AudioSource coin;
	public static AudioSource theme1;
	public static AudioSource theme2;
	public static AudioSource die;
	public static AudioSource pause;
	public static AudioSource gameOver;
	public static AudioSource squish;
	public static AudioSource pipe;
	public static AudioSource levelClear;
	public static AudioSource kick;
	public static AudioSource stomp;
	
	void Start () {
		AudioSource[] audioSources = GetComponents<AudioSource>();
		
		jump = audioSources[0];
		coin = audioSources[1];
		theme1 = audioSources[2];
		theme2 = audioSources[3];
		die = audioSources[4];
		pause = audioSources[5];
		gameOver = audioSources[6];
		squish = audioSources[7];
		pipe = audioSources[8];
		levelClear = audioSources[9];
		kick = audioSources[10];
		stomp = audioSources[11];
	}
}
