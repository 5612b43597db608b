/*
 * Plays the bonus-box reward sequence and records how many coins it gives. StartBonusMode clears
 * the counter and text, then chained Invoke delays reach SetPlayOn after 0.1 s plus ReadySeconds.
 * SetPlayOn nests DOTween callbacks so each step starts only when the previous one completes:
 * spin, squeeze, shake, swap to the open model, burst, then roll the coin amount. SetPlayFinish
 * runs one second later, saves the amount and shows the popup. Awake captures the box's starting
 * scale, and every later scale tween works from it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class mBonusStage : MonoBehaviour
{
	public GameObject UiManagerObject;

	public Camera ParticleTargetCamera;
	public ParticleSystem CoinParticle;
	public ParticleSystem OpenParticle;
	public GameObject Player;
	public GameObject PlayerContainer;
	public GameObject BonusBox;
	public GameObject BonusBoxDefault;
	public GameObject BonusBoxOpen;
	public GameObject BonusPopup;
	public GameObject CoinObject;
	public Text CoinValueText;

	private AudioSource AudioPlayer;

	//Anim
	public float ReadySeconds = 0.3f;
	/// <summary>
	/// Number of extra full turns the closed box spins in SetPlayOn; it is multiplied by 360 there.
	/// </summary>
	public float BoxRotateCount = 3;	//(360degree * n)
	public float BoxRotateDuration = 1.0f;
	public Ease BoxRotateEasing = Ease.InOutBack;
	public float ShakeDuration = 0.2f;
	public float ShakeStrength = 100f;
	public float Randomness = 1f;
	public int ShakeVibrato = 5;

	private bool isPlay;
	private bool isOpened;

	private int CoinValue;
	
	private mPlayer playerScr;
	private Vector3 PosPlayer;
	private Vector3 PosDest;
	private Vector3 PosBonusBox;
	private Vector3 ScaleBonusBox;

	void Awake ()
	{
		PosDest = new Vector3 (-108f, -287.5f, -251.6f);
		PosBonusBox = BonusBox.transform.localPosition;
		// This is captured once, before any tween runs, so the 0.8x, 1.3x and final restore tweens
		// stay relative to the box's scene scale and don't compound.
		ScaleBonusBox = BonusBox.transform.localScale;
		isPlay = false;
		CoinValue = 0;
		CoinParticle.Stop ();
		CoinParticle.loop = false;
		BonusBox.SetActive (false);
		CoinValueText.text = string.Empty;

		AudioPlayer = GetComponent<AudioSource>();
	}

	/// <summary>
	/// Adds one to the shown count and runs the UiManager count effect on the text object.
	/// </summary>
	void IncreaseCoinValue ()
	{
		CoinValue++;
		CoinValueText.text = CoinValue.ToString ();
		UiManager.IncreasCountEfx (CoinValueText.gameObject);
	}

	//Request Coin Anim
	void StartBonusMode ()
	{
		isPlay = false;
		CoinValue = 0;
		CoinValueText.text = string.Empty;

		// ShowReadyParticle then waits ReadySeconds before SetPlayOn, so with the default 0.3 the
		// box appears about 0.4 s after this call.
		Invoke ("ShowReadyParticle", 0.1f);
	}
	void ShowReadyParticle ()
	{
		isPlay = false;
		Invoke ("SetPlayOn", ReadySeconds);
	}

	void SetPlayOn ()
	{
		isPlay = true;
		BonusBox.SetActive(true);
		// Adds BoxRotateCount full turns to Y, e.g. 3 gives 1080 degrees.
		Vector3 rotatePos = new Vector3(BonusBoxDefault.transform.localEulerAngles.x, BonusBoxDefault.transform.localEulerAngles.y + BoxRotateCount * 360f, BonusBoxDefault.transform.localEulerAngles.z);
		// FastBeyond360 makes the tween turn through the whole multiple of 360 instead of taking
		// the shortest path to an equivalent angle, which would be no spin at all.
		BonusBoxDefault.transform.DOLocalRotate(rotatePos, BoxRotateDuration, RotateMode.FastBeyond360).SetEase(BoxRotateEasing).OnComplete(
			()=>{
				AudioPlayer.Play();
				BonusBox.transform.DOScale(ScaleBonusBox*0.8f, 0.3f).OnComplete(
					()=>{
						// Punches 20 units along x over 2 seconds with vibrato 20 and elasticity
						// 0; the box opens only after this shake completes.
						BonusBox.transform.DOPunchPosition(new Vector3(20,0,0), 2, 20, 0, false).OnComplete(
							()=>{
								BonusBoxDefault.SetActive (false);
								BonusBoxOpen.SetActive (true);
								BonusBox.transform.DOScale(ScaleBonusBox*1.3f, 0.1f).SetEase(Ease.OutSine).OnComplete(
									()=>{
										BonusBox.transform.DOScale(ScaleBonusBox, 0.1f);
									}
								);
								CoinParticle.gameObject.SetActive (true);
								CoinParticle.Play();
								OpenParticle.gameObject.SetActive (true);
								OpenParticle.Play();
								// The integer overload of Random.Range excludes its maximum, so
								// the reward is 150 to 199.
								CoinValue = Random.Range(150,200);
								// The one-second wait lets the coin and open particles play before
								// the popup replaces the box.
								Invoke ("SetPlayFinish", 1.0f);
							}
						);
					}
				);
			}
		);
	}

	void SetPlayFinish ()
	{
		// Saves the amount rolled when the box opened; IncreaseCoinValue's on-screen count does
		// not feed into it.
		PlayData.SetGettedBonusCoin (CoinValue);
		BonusBoxDefault.SetActive (false);
		BonusBoxOpen.SetActive (false);
		BonusPopup.SetActive (true);
	}
}
