/*
 * Captures a screenshot named Screenshot.png when the component starts, and builds that file
 * name's full path under Application.persistentDataPath for other code to read.
 */
using UnityEngine;
using System.IO;

namespace VoxelBusters.NativePlugins.Demo
{
    public class Utility : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            Application.CaptureScreenshot("Screenshot.png");
        }

        public static string GetScreenshotPath()
        {
            return Path.Combine(Application.persistentDataPath, "Screenshot.png");
        }
    }
}
