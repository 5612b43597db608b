/*
 * Runs the pause overlay. OnEnable shows the resume button and hides the count. OnResume restores
 * the time scale, tells Stage to get ready, pulses the button, then hides it and starts a 3-2-1
 * countdown built from chained DOTween scale pulses. One second after the last pulse, DoResume
 * tells UIManager to unpause and deactivates this object.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class mPauseScreen : MonoBehaviour {
	
	public GameObject Stage;
	public GameObject UIManager;
	public Text CountText;
	public GameObject ResumeButton;
	
	private void OnEnable ()
	{
		CountText.text = "3";
		CountText.gameObject.SetActive (false);
		ResumeButton.SetActive (true);
	}
	/// <summary>
	/// Unity doesn't call a method named Disable on deactivation; it runs only when something
	/// invokes it by name.
	/// </summary>
	private void Disable ()
	{
		CountText.text = "3";
		CountText.gameObject.SetActive (true);		
		ResumeButton.SetActive (false);
	}
	
	public void OnResume ()
	{
		// The time scale must be back to 1 first, because default DOTween tweens and Invoke run on
		// scaled time and would not advance at 0.
		Time.timeScale = 1f;
		
		Stage.SendMessage ("SetReadyByPause");
		ResumeButton.transform.DOScale (new Vector3(0.7f, 0.7f, 0.7f), 0.1f).OnComplete (
			()=>{
				ResumeButton.transform.DOScale (new Vector3(1f, 1f, 1f), 0.1f).OnComplete (
				()=>{
					print("OnResume");
					ResumeButton.SetActive(false);
					StartCounting();
				}
				);
			}
		);
	}
	
	void StartCounting () {
		CountText.gameObject.SetActive (true);
		CountText.text = "3";
		IncreasCountEfxSmall(CountText.gameObject);
	}
	
	public void IncreasCountEfxSmall (GameObject target)
	{
		// Each digit pulses to 1.2x and back over 0.05 s each way. The next pulse waits one
		// second, and its OnStart changes the text, so "2" and "1" appear about 1.1 s apart. The
		// text changes always go to CountText, whatever target is passed in.
		target.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.05f).OnComplete (
			()=> {
				target.transform.DOScale(new Vector3(1f, 1f, 1f), 0.05f).OnComplete(
					()=> {
						target.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.05f).SetDelay(1f).OnStart(
							()=> {
								CountText.text = "2";
							}
						).
						OnComplete(
							()=> {
								target.transform.DOScale(new Vector3(1f, 1f, 1f), 0.05f).OnComplete(
									()=> {
										target.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.05f).SetDelay(1f).OnStart(
											()=> {
												CountText.text = "1";
											}
										).
										OnComplete(
											()=> {
												target.transform.DOScale(new Vector3(1f, 1f, 1f), 0.05f).OnComplete(
													()=> {
														// Leaves "1" on screen for one more second before
														// unpausing.
														Invoke("DoResume", 1f);
													}
												);
											}
										);
									}
								);
							}
						);
					}
				);
			}
		);
	}
	
	private void DoResume ()
	{
		UIManager.SendMessage ("SetPause", false);
		this.gameObject.SetActive (false);
	}
}
