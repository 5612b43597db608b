// Stand-in for Voxel Busters' Cross Platform Native Plugins (game services, native UI, rate-my-app),
// which can't be had here: sign-in always succeeds for a made-up player, reported scores and
// achievements are kept in memory, and every screen the player would see is printed as one line.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VoxelBusters.NativePlugins;

public static class NPBinding
{
    public static GameServices GameServices { get; } = new GameServices();
    public static NativeUI UI { get; } = new NativeUI();
    public static NativeUtility Utility { get; } = new NativeUtility();
}

namespace VoxelBusters.Utility
{
    public static class PlayerSettings
    {
        // The version the build file sets (<Version> in Game.csproj), e.g. "1.0.0".
        public static string GetBundleVersion() => typeof(PlayerSettings).Assembly.GetName().Version.ToString(3);
    }

    public class GUIScrollView { }
}

namespace VoxelBusters.Utility.UnityGUI.MENU { }

namespace VoxelBusters.NativePlugins
{
    public enum eLeaderboardTimeScope { ALL_TIME }
    public class Score { }
    public class AddressBookContact { }
    public class AchievementDescription { public string Identifier { get; internal set; } }

    public class Achievement
    {
        public string Identifier { get; internal set; }
        public bool Completed { get; internal set; }
    }

    public class LocalUser
    {
        public bool IsAuthenticated { get; private set; }

        public void Authenticate(Action<bool, string> onCompletion)
        {
            IsAuthenticated = true;
            Console.WriteLine("[GameServices] signed in as Player");
            onCompletion?.Invoke(true, null);
        }
    }

    public class GameServices
    {
        private const string NotSignedIn = "The local user is not signed in.";
        // leaderboard id -> best score reported; achievement id -> highest percent reported
        private readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        private readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        public LocalUser LocalUser { get; } = new LocalUser();
        public bool isActiveAndEnabled => true;
        private string Error => LocalUser.IsAuthenticated ? null : NotSignedIn;
        /// <summary>
        /// Always 1 in this stub, whatever the ID, where the plugin gives the step count set for
        /// that achievement.
        /// </summary>
        public int GetNoOfStepsForCompletingAchievement(string globalID) => 1;

        public void ReportScoreWithGlobalID(string globalID, long score, Action<bool, string> onCompletion)
        {
            if (Error == null)
            {
                scores[globalID] = Math.Max(score, scores.TryGetValue(globalID, out long kept) ? kept : long.MinValue);
                Console.WriteLine("[GameServices] score " + score + " reported to " + globalID);
            }
            onCompletion?.Invoke(Error == null, Error);
        }

        public void ReportProgressWithGlobalID(string globalID, double percent, Action<bool, string> onCompletion)
        {
            if (Error == null)
            {
                progress[globalID] = Math.Max(percent, progress.TryGetValue(globalID, out double kept) ? kept : 0);
                Console.WriteLine("[GameServices] achievement " + globalID + " at " + percent + "%");
            }
            onCompletion?.Invoke(Error == null, Error);
        }

        /// <summary>
        /// Only achievements that already got progress appear here, where the plugin returns every
        /// achievement the game service defines.
        /// </summary>
        public void LoadAchievementDescriptions(Action<AchievementDescription[], string> onCompletion) =>
            onCompletion(Error != null ? null : progress.Keys.Select(id => new AchievementDescription { Identifier = id }).ToArray(), Error);

        public void LoadAchievements(Action<Achievement[], string> onCompletion) =>
            onCompletion(Error != null ? null : progress.Select(p => new Achievement { Identifier = p.Key, Completed = p.Value >= 100 }).ToArray(), Error);

        public void ShowAchievementsUI(Action<string> onCompletion)
        {
            if (Error == null)
            {
                Console.WriteLine("[GameServices] achievements: " + (progress.Count == 0 ? "none" : string.Join(", ", progress.Select(p => p.Key + " " + p.Value + "%"))));
            }
            onCompletion?.Invoke(Error);
        }

        public void ShowLeaderboardUIWithGlobalID(string globalID, eLeaderboardTimeScope timeScope, Action<string> onCompletion)
        {
            if (Error == null)
            {
                Console.WriteLine("[GameServices] leaderboard " + globalID + ": " + (scores.TryGetValue(globalID, out long score) ? "Player " + score : "no scores"));
            }
            onCompletion?.Invoke(Error);
        }
    }

    public class NativeUI
    {
        // The player presses the first button.
        public void ShowAlertDialogWithMultipleButtons(string title, string message, string[] buttons, Action<string> onCompletion)
        {
            string pressed = buttons?.FirstOrDefault();
            Console.WriteLine("[Alert] " + title + ": " + message + " [" + string.Join(" | ", buttons ?? new string[0]) + "] -> " + pressed);
            onCompletion?.Invoke(pressed);
        }
    }

    public class NativeUtility
    {
        public RateMyApp RateMyApp { get; } = new RateMyApp();
    }

    public class RateMyApp
    {
        // The player reviews the app: the version reviewed is saved, as the real plugin does.
        public void AskForReviewMyWay()
        {
            string version = VoxelBusters.Utility.PlayerSettings.GetBundleVersion();
            Console.WriteLine("[Review] asked the player to review the app; version " + version + " reviewed");
            PlayerPrefs.SetString("np-version-last-rated", version);
        }
    }
}

namespace VoxelBusters.NativePlugins.Demo
{
    // Base of the demo screens whose feature is left out here: the screen says it is disabled.
    public class NPDisabledFeatureDemo : MonoBehaviour
    {
        protected virtual void Start() => Console.WriteLine("[Demo] " + GetType().Name + ": this feature is disabled");
    }
}
