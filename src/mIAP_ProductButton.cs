/*
 * Fills a store button from a string array: the first space-separated word of info[0] becomes the
 * title, info[1] the price, and CurrencyText is left as it is.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class mIAP_ProductButton : MonoBehaviour {

	public Text TitleText;
	public Text PriceText;
	public Text CurrencyText;

	public void SetInfo (string[] info) {
		
		string[] titleArr = info[0].Split(' ');
		
		string title = titleArr[0];
		TitleText.text = title;
		
		string price = info[1];
		PriceText.text = price;
	}
}
