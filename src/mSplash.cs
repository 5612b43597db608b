using UnityEngine;

/// <summary>
/// Splash screen: when it ends it hides itself and sends StartAfterSplash to the objects waiting
/// for it (the play camera, the game service and Facebook).
/// </summary>
public class mSplash : MonoBehaviour
{
    public float SplashSeconds = 1f;
    public GameObject[] Targets;

    void Start()
    {
        Invoke("EndSplash", SplashSeconds);
    }

    void EndSplash()
    {
        gameObject.SetActive(false);

        for (int i = 0; i < Targets.Length; i++)
        {
            Targets[i].SendMessage("StartAfterSplash");
        }
    }
}
