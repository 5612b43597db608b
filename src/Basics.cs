/*
 * Starts two endless yoyo tweens at launch: cubeA through the DOMove shortcut and cubeB through a
 * generic getter/setter pair, each moving one second relative to where it started.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

public class Basics : MonoBehaviour
{
	public Transform cubeA;
	public Transform cubeB;

	// Use this for initialization
	private void Start()
	{
		DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

		cubeA.DOMove(new Vector3(-2, 2, 0), 1)
			.SetRelative()
			.SetLoops(-1, LoopType.Yoyo);

		DOGetter<Vector3> targetGetter = () => cubeB.position;
		DOSetter<Vector3> setter = x => cubeB.position = x;

		DOTween.To(targetGetter, setter, new Vector3(-2f, 2f, 0f), 1f)
			.SetRelative()
			.SetLoops(-1, LoopType.Yoyo);
	}
}
