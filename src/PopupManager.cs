using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows popups one at a time with their titles: each AddPopup waits its turn, and the next one
/// shows when the one before is closed (OnClosePopup).
/// </summary>
public class PopupManager : MonoBehaviour
{
    private List<cPopup> waitingPopups = new List<cPopup>();
    private cPopup currentPopup;

    public void AddPopup(cPopup popup)
    {
        waitingPopups.Add(popup);

        if (currentPopup == null)
        {
            ShowNextPopup();
        }
    }

    public void OnClosePopup()
    {
        currentPopup = null;
        ShowNextPopup();
    }

    private void ShowNextPopup()
    {
        if (waitingPopups.Count == 0)
        {
            return;
        }

        currentPopup = waitingPopups[0];
        waitingPopups.RemoveAt(0);

        currentPopup.Panel.GetComponent<Panel>().SetTitle(currentPopup.Title);
        currentPopup.Panel.SetActive(true);
    }
}
