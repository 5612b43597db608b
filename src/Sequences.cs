/*
 * Moves up while rotating, then squashes Y, one second each; a relative X move spans both seconds,
 * and the sequence plays four yoyo loops.
 */
using DG.Tweening;
using UnityEngine;

public class Sequences : MonoBehaviour
{
	public Transform target;

	// Use this for initialization
	private void Start()
	{
		Sequence mySequence = DOTween.Sequence();

		mySequence.Append(
			target.DOMoveY(2, 1))
			.Join(target.DORotate(new Vector3(0, 135, 0), 1))
			.Append(target.DOScaleY(0.2f, 1));

		mySequence.Insert(0, target.DOMoveX(4, mySequence.Duration()).SetRelative());
		mySequence.SetLoops(4, LoopType.Yoyo);
	}
}
