/*
 * Gives a modal a DOTween scale pop. On enable it waits ShowDelay, snaps to 0.7, grows to 1.1 and
 * settles at 1. On disable it swells to 1.1 and returns to 1.
 */
using DG.Tweening;
using UnityEngine;

public class UI_animModalScale : MonoBehaviour {

	public float ShowDuration = 0.1f;
    public float HideDuration = 0.1f;
    public float ShowDelay;
    public float HideDelay;

	public GameObject PopupManager;

    void OnEnable()
    {
        transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), ShowDuration).SetDelay(ShowDelay).OnStart(() => {
            transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        }).OnComplete(() => {
            transform.DOScale(new Vector3(1, 1, 1), ShowDuration);
        });
    }

    void OnDisable()
    {
        transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), HideDuration).SetDelay(HideDelay).
            OnComplete(() =>
                {
                    transform.DOScale(new Vector3(1, 1, 1), HideDuration);
                    // OnClosePopup goes out only when the hide swell has finished, and it is
                    // skipped when no PopupManager is assigned.
                    if (PopupManager != null)
                    {
                        PopupManager.SendMessage("OnClosePopup");
                    }
                });
    }
}
