/*
 * Writes Id into the Text of each child named "Id" at start, and a click writes "Item #Id Clicked"
 * into the "ButtonClicked" Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class Item : MonoBehaviour
{
	public int Id;
	
	// Use this for initialization
	public void Start ()
	{
		foreach (Transform child in transform)
		{
			if (child.name == "Id")
			{
				child.GetComponent<Text>().text = Id.ToString();
			}
		}
	}
	
	public void OnClick()
	{
		GameObject.Find("ButtonClicked").GetComponent<Text>().text = "Item #" + Id.ToString() + " Clicked";
	}
}
