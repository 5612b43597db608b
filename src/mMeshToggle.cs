/*
 * Blinks between two bodies: only when both are assigned does Start schedule ToggleMesh after 0.1
 * s and then every 0.4 s. Each call shows one body and hides the other.
 */
using UnityEngine;

public class mMeshToggle : MonoBehaviour
{

	public GameObject DefaultBody;
	public GameObject ToggleBody;


	private bool isToggle;
	
	void Start ()
	{
		if (DefaultBody != null && ToggleBody != null) {
			InvokeRepeating("ToggleMesh", 0.1f, 0.4f);
		}
	}
	
	public void ToggleMesh ()
	{
		isToggle = !isToggle;
		if (isToggle) {
			ToggleBody.SetActive(true);
			DefaultBody.SetActive(false);
			
		} else {
			DefaultBody.SetActive(true);
			ToggleBody.SetActive(false);
		}
	}
}
