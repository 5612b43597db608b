/*
 * Spins a coin endlessly around y and, on SetGone, flies it away and deactivates it. SetGone
 * pauses the spin, moves the hit particle to the coin's parent so it plays where it is, and tweens
 * world Y to DestoryDestPositionY. After DestroyDelay it calls DestorySelf by name, which gives
 * the particle back, parks the coin far below, unparents it and deactivates it.
 */
using UnityEngine;
using DG.Tweening;

public class mCoin : MonoBehaviour {
	public ParticleSystem HitParticle;
	
	Vector3 posGone;
	public float RotateDuration = 1f;

	public float DestoryDestPositionY = 140f;
	public float DestoryDuration = 0.8f;
	public Ease DestoryEasing = Ease.InQuad;
	public float DestroyDelay = 0.1f;
	
	// Use this for initialization
	void Start () {
		posGone = new Vector3(0, -1000, 0);
		this.transform.DOLocalRotate(new Vector3(0f, 360f, 0f), RotateDuration, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
	}
	
	public void SetIdle()
	{
		
	}
	
	public void SetGone()
	{
		if(HitParticle != null)
		{
			HitParticle.transform.SetParent(transform.parent);
			HitParticle.Play();
		}
		
		this.transform.DOPause();
		this.transform.DOMoveY(DestoryDestPositionY, DestoryDuration).SetEase(DestoryEasing).OnComplete(
			delegate {
				Invoke("DestorySelf", DestroyDelay);
			});
	}
	
	void DestorySelf()
	{
		if(HitParticle != null)
		{
			HitParticle.transform.SetParent(transform);
		}
		// The coin is deactivated, not destroyed, so the object still exists afterward.
		gameObject.transform.localPosition = posGone;
		gameObject.transform.SetParent(null);
		gameObject.SetActive(false);
	}
}
