/*
 * Plays the attached AudioSource's music on start only when PlayData reports music enabled;
 * StopBGM stops it regardless of that setting.
 */
using UnityEngine;

public class mBGM : MonoBehaviour
{
    AudioSource AudioPlayer;
	// Use this for initialization
    void Start()
    {
        AudioPlayer = GetComponent<AudioSource>();
        PlayBGM();
    }

    public void PlayBGM()
    {
        if (PlayData.GetIsBGMOn())
        {
            AudioPlayer.Play();
        }
    }

    public void StopBGM()
    {
        AudioPlayer.Stop();
    }

}
