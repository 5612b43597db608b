using UnityEngine;

public class CharacterProperty : MonoBehaviour
{
    //Item Name
    public string nameObj;
    //Item Price
    public float price;
	/// <summary>
	/// Static and public, so one value is shared by every character and any script can change it at
	/// runtime.
	/// </summary>
	public static int CONVERSION_RATE = 500;

}       
