using UnityEngine;
using System.Collections;

/// <summary>
/// Draws a full-screen texture over the GUI and fades its alpha for about fadeSpeed seconds after
/// start or a scene load.
/// </summary>
public class FadeScene : MonoBehaviour {
	public Texture2D fadeOutTexture;	// A useful texture to cover the entire screen
	public float fadeSpeed = 0.8f;		// How fast the interface fades
	
	private int drawDepth = -1000;		// Where the interface is drawn in depth
	/// <summary>
	/// Starts at 1, fully covered, so the first frame is hidden.
	/// </summary>
	private float alpha = 1.0f;			// The alpha is the actual value
	private int fadeDir = -1;			// A value of -1 fades the GUI in (i.e. turn down the alpha)
	
	private bool skip = false;

	void Start()
	{
		StartCoroutine("FadeComplete");
	}

	IEnumerator FadeComplete()
	{
		skip = false;
		yield return null;
		// Drawing stops after this wait even if alpha has not reached 0. At 0.8, alpha falls about
		// 0.8 per second and stops near 0.36.
		yield return new WaitForSeconds(fadeSpeed);	
		skip = true;
	}

	void OnGUI()
	{
		if(skip) {
			return;
		}

		// OnGUI can run more than once per frame, and each call moves alpha.
		alpha += fadeDir * fadeSpeed * Time.deltaTime;	
		alpha = Mathf.Clamp01(alpha);
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
		GUI.depth = drawDepth;
		GUI.DrawTexture(new Rect(0,0,Screen.width, Screen.height), fadeOutTexture);
	}
	
	/// <summary>
	/// Use -1 to fade in and 1 to fade out. The return value lets the caller wait that long.
	/// </summary>
	public float BeginFade (int direction) {  // Allows other links to call to function
		StartCoroutine("FadeComplete");
		fadeDir = direction;
		return fadeSpeed;
	}
	
	void OnLevelWasLoaded () {
		BeginFade (-1);
	}
}
