/*
 * Keeps one persistent instance that writes debug text, followed by the current time, into a UI
 * Text on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisualDeviceDebug : MonoBehaviour
{
	public static VisualDeviceDebug Instance { get; private set; }

	void Awake()
	{
		if( Instance != null )
		{
			// Removes only this duplicate component, while its GameObject stays.
			Destroy( this );
		}
		else
		{
			Instance = this;
			DontDestroyOnLoad( transform.parent );
		}
	}

	public void DisplayDebug( string text )
	{
		GetComponent<Text>().text = text + "\n" + Time.time;
	}
}
