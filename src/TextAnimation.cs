/*
 * Counts a Text label's integer up from the value it shows to a new value in about half a second.
 * The start value is parsed from the label's own text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextAnimation : MonoBehaviour {

	Text valueText;	
	int curValue, destValue;
	float totalDelay = 0.3f, delay = 0.01f;
	void Start () {
		valueText = transform.GetComponent<Text>();
	}

    public void DoChangeValueAnimation(int newValue)
    {
        if (valueText == null)
        {
            valueText = transform.GetComponent<Text>();
        }

		curValue = Convert.ToInt32(valueText.text);
		destValue = newValue;
		delay = totalDelay / Mathf.Abs(destValue - curValue);
		
		IEnumerator proc = ProcAnimation();
		StartCoroutine(proc);
	}

	IEnumerator ProcAnimation()
	{
		float duration = 0.5f;
		float offset = (destValue - curValue) / duration;
		
		while(curValue < destValue)
		{
			// Each frame adds the per-second offset scaled by the frame time, and at least 1. For
			// example, 0 to 100 gives 200 per second, which is 3 per 0.016 s frame.
			curValue += Mathf.Max(1, (int)(offset * Time.deltaTime));
			valueText.text = curValue.ToString();
			yield return null; 
		}
		
		curValue = destValue;
		valueText.text = curValue.ToString();
	}
}
