/*
 * Holds one popup's panel, gold and title; ClosePopup messages Manager only when it is set.
 */
using UnityEngine;

public class cPopup {

	public GameObject Manager;
	public GameObject Panel;
	public int Gold;
	public string Title = string.Empty;

	public void ClosePopup()
	{
		if (Manager) {
			Manager.SendMessage("OnClosePopup");
		}
	}
}
