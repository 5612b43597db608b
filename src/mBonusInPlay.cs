/*
 * Shows collected bonus letters by image opacity: SetStatus dims all five letters to 30% alpha,
 * then restores full alpha for each letter whose PlayData.GetAlphabet entry is true. It runs on
 * Start and can be called again to refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class mBonusInPlay : MonoBehaviour {

    public GameObject B;
    public GameObject O;
    public GameObject N;
    public GameObject U;
    public GameObject S;

    void Start()
    {
        SetStatus();
    }

	 public void SetStatus()
    {
        // Indices 0 to 4 map to B, O, N, U, S.
        bool[] tmpAlphabetStatus = PlayData.GetAlphabet();

        SetImageDisable(B);
        SetImageDisable(O);
        SetImageDisable(N);
        SetImageDisable(U);
        SetImageDisable(S);

        if (tmpAlphabetStatus[0])
            SetImageEnable(B);

        if (tmpAlphabetStatus[1])
            SetImageEnable(O);

        if (tmpAlphabetStatus[2])
            SetImageEnable(N);

        if (tmpAlphabetStatus[3])
            SetImageEnable(U);

        if (tmpAlphabetStatus[4])
            SetImageEnable(S);


    }

    private void SetImageDisable(GameObject objHaveImg)
    {
        Image tmpImg = objHaveImg.GetComponent<Image>();

        Color tmpColor = tmpImg.color;

        tmpColor.a = 0.3f;

        // Color is a struct, so the modified copy must be written back.
        tmpImg.color = tmpColor;
    }
    private void SetImageEnable(GameObject objHaveImg)
    {
        Image tmpImg = objHaveImg.GetComponent<Image>();

        Color tmpColor = tmpImg.color;

        tmpColor.a = 1f;

        tmpImg.color = tmpColor;
    }

}
