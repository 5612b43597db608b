using UnityEngine;
using System.Collections;

public class ScrollTerrain : MonoBehaviour {
	
	public float scrollSpeedX = 0.1f;
	public float scrollSpeedY = 0.1f;
	
	private Renderer rend;
	
	void Start()
	{
		rend = GetComponent<Renderer>();
	}

	void Update ()
	{
		// A new coroutine starts every frame. The wait after setting the offset only ends it.
		StartCoroutine(MoveTile());
	}
	
	IEnumerator MoveTile()
	{
		float offsetX = Time.time * scrollSpeedX;
		float offsetY = Time.time * scrollSpeedY;
		// The offset grows with time at the scroll speeds. Reading material gives this renderer
		// its own copy.
		rend.material.mainTextureOffset = new Vector2(-offsetX, -offsetY);
		
		yield return new WaitForSeconds(0.1f);
	}
}
