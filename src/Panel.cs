/*
 * Sets the assigned TitleText's text, so TitleText must be assigned first.
 */
using UnityEngine;
using UnityEngine.UI;

public class Panel : MonoBehaviour
{
	public Text TitleText;

	public void SetTitle(string _value)
	{
		TitleText.text = _value;
	}
}
