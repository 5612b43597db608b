/*
 * Bounces a friend box in place forever and plays its break effects on SetGone. Start fixes local
 * y at 68 and puts both jump targets 34 below it, so every hop lands on the same spot. DoJump hops
 * while rotating to 45 degrees on y, then hops while rotating back, and restarts itself when the
 * second hop completes. SetGone hides the flag and the "Thumb" child, plays the sound when
 * PlayData reports sound effects on, and stops the particle after ParticleDuration through Invoke
 * by name. It leaves the jump loop running.
 */
using UnityEngine;
using DG.Tweening;
using TouchScript.Gestures;

public class aniFriendBox : MonoBehaviour {
	public float JumpDuration = 0.4f;
	public float JumpHeight = 70f;
	public Vector3 PosLeft;
	public Vector3 PosRight;
	
	public Vector3 MinScale = new Vector3 (0.8f, 0.8f, 0.8f);
	public Vector3 MaxScale = new Vector3 (1.2f, 1.2f, 1.2f);
	
	public GameObject FlagFriend;
	public ParticleSystem BreakParticle;
	public float ParticleDuration = 1f;
	
	Vector3 StartRotate = new Vector3(0f, 0f, 0f);
	Vector3 EndRotate = new Vector3(0f, 45f, 0f);
	
	AudioSource AudioPlayer;
	
	void Start () {
		Vector3 _PosLocal = this.transform.localPosition;
		AudioPlayer = GetComponent<AudioSource>();
		
		_PosLocal.y = 68f;
		this.transform.localPosition = _PosLocal;
		
		PosLeft = transform.localPosition - new Vector3(0, 34f, 0);
		PosRight = transform.localPosition - new Vector3(0, 34f, 0);
		
		DoJump();
	}
	
	void DoJump () {
		this.transform.DOLocalRotate(EndRotate ,JumpDuration);
		
		this.transform.DOLocalJump(PosLeft, JumpHeight, 1, JumpDuration)
			.SetEase(Ease.Linear)
			.OnComplete(()=> {
				this.transform.DOLocalRotate(StartRotate ,JumpDuration);
				
				this.transform.DOLocalJump(PosRight, JumpHeight, 1, JumpDuration)
					.SetEase(Ease.Linear)
					.OnComplete(()=> {			              	
						DoJump();
					});	
			});	
	}

	public void SetGone()
	{
		FlagFriend.SetActive(false);
		this.transform.FindChild("Thumb").gameObject.SetActive(false);
		
		if(PlayData.GetIsSfxOn()) {
			AudioPlayer.Play();
		}
		BreakParticle.Play();
		Invoke("StopParticle", ParticleDuration);
	}

	void StopParticle()
	{
		BreakParticle.Stop();
	}
}
