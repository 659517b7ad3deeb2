/*
 * Reads one byte per frame from a 9600-baud serial port into the static accValue. The previous
 * frame's byte is kept in previousAccValue, so readers can detect a change. If no byte arrives
 * within the 25 ms timeout set on opening, accValue keeps its old value.
 */
using UnityEngine;
using System.IO.Ports;

public class SerialCommunication : MonoBehaviour {
	public static SerialPort sp = new SerialPort("COM3" , 9600, Parity.None, 8, StopBits.One);
	public static int accValue = 0;
	public static int previousAccValue = 0;
	
	void Start () {
		if(!sp.IsOpen) {
			OpenConnection();
		}
		print("Connection Successful!");
		sp.DiscardInBuffer();
	}
	
	void Update () {		// Communication is done in Update
		previousAccValue = accValue;
		if (sp.IsOpen)
		{
			try
			{
				accValue = sp.ReadByte();
				Debug.Log(accValue);
			}
			catch (System.TimeoutException)
			{

			}
		}
	}
	
	public void OpenConnection() {
		if(sp != null) {
			if(sp.IsOpen) {
				sp.Close();
				print("Closing port, because it was already open!");
			}
			else {
				sp.Open();
				sp.ReadTimeout = 25;
				print("Port Opened!");
			}
		}
		else {
			if(sp.IsOpen) {
				print("Port is already open");
			}
			else {
				print("Port == null");
			}
		}
	}
	
	private void OnApplicationQuit() {
		if(sp.IsOpen) {
			print("connection closed!");
			sp.Close();	
		}
	}
}
