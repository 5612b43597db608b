/*
 * On enable, waits ShowDelay and then tweens the local X position to DestX over 0.2 seconds.
 */
using DG.Tweening;
using UnityEngine;

public class UI_animSlideFromLeft : MonoBehaviour {

    public float ShowDelay;
    public float HideDelay;
    public float DestX;

    void OnEnable()
    {
        transform.DOLocalMoveX(DestX, 0.2f).SetDelay(ShowDelay);
    }

}
