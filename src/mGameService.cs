/*
 * Connects the player to the platform game service and reports leaderboard scores and achievements
 * through NPBinding.GameServices. Connect goes ahead only while a saved PlayData flag is unset. It
 * authenticates if needed, then chains LoadAchievementDesc into LoadAchievementState, which caches
 * the player's achievements in the static MyAchievements. SendAchievement reads that cache to skip
 * achievements already completed, so reports made before the cache loads go out unfiltered. Scores
 * and step achievements both come from step counts kept in PlayData, and SendScore and the view
 * buttons use the same two leaderboard IDs.
 */
using System;
using UnityEngine;
using VoxelBusters.NativePlugins;
using UnityEngine.UI;

public class mGameService : MonoBehaviour
{
	// The achievements
	public static Achievement[] MyAchievements;
	
	public void StartAfterSplash()
	{
		this.Connect();
	}

	public void Connect()
	{
		// The flag is checked and then set before authenticating, so a failed or cancelled sign-in
		// is not retried through Connect while PlayData keeps the flag true.
		if(PlayData.IsTriedConnectedGameCenter())
		{
			return;
		}

		PlayData.SetIsTriedGameCenter(true);
		
		// First of all, authenticate user if he is unauthenticated
		if(!NPBinding.GameServices.LocalUser.IsAuthenticated)
		{	
			// Achievement loading starts only from a successful callback, so after a failed
			// sign-in MyAchievements stays unset.
			NPBinding.GameServices.LocalUser.Authenticate((_success, _error) => 
			{		
				if(_success)
				{
					LoadAchievementDesc();					
				}
			});
		}
		else
		{
			LoadAchievementDesc();
		}
	}
	
	public void OnTotalRecordLeaderboardButton()
	{		
		this.ViewLeaderBoard("total_distance");
	}

	public void OnBestRecordLeaderboardButton()
	{		
		this.ViewLeaderBoard("best_distance");
	}

	public void OnAchevementButton()
	{		
		// Do not process if user is not authenticated
		if (!NPBinding.GameServices.LocalUser.IsAuthenticated)
			return;
		
		// The close callback does nothing, so nothing follows when the achievements view closes.
		NPBinding.GameServices.ShowAchievementsUI((_error) => 
		{				
			// Achievement view closed
		});
	}
	
	// Shows the leaderboard with a given leaderboard name
	public void ViewLeaderBoard(string _leaderboardID)
	{
		// Do not process if user is not authenticated
		if (!NPBinding.GameServices.LocalUser.IsAuthenticated)
			return;
		
		// Shows all-time scores for the given global ID, and the close callback does nothing.
		NPBinding.GameServices.ShowLeaderboardUIWithGlobalID(_leaderboardID, eLeaderboardTimeScope.ALL_TIME, (_error) => 
		{				
			// Leaderboard view closed
		});		
	}
	
	private void OnLoadScoresFinished(Score[] _scores, Score _localUserScore, string _error)
	{
		print(_error);
	}
	
	public static void SendScore()
	{
		// This checks only that the component is active and enabled, not that the local user is
		// authenticated as the other senders do.
		if(!NPBinding.GameServices.isActiveAndEnabled) {
			return;
		}
		
		// Report score
		int _steps = PlayData.GetTotalStep();
		// Total and best steps go to separate leaderboards, and both result callbacks ignore
		// success and error.
		NPBinding.GameServices.ReportScoreWithGlobalID("total_distance", _steps, (_success, _error) => 
		{				
		});
		
		int _best_steps = PlayData.GetBestStep();
		NPBinding.GameServices.ReportScoreWithGlobalID("best_distance", _best_steps, (_success, _error) => 
		{				
		});
	}
	
	public static void LoadAchievementDesc()
	{		
		// First of all, load achievement descriptions
		NPBinding.GameServices.LoadAchievementDescriptions((_descriptions, _error) => 
		{				
			// A null description list ends the chain, so achievement state is not loaded and
			// MyAchievements keeps its previous value.
			if (_descriptions == null)
				return;
			
			LoadAchievementState();
		});		
	}
	
	public static void LoadAchievementState()
	{
		// Do not process if user is not authenticated
		if (!NPBinding.GameServices.LocalUser.IsAuthenticated)
			return;
		
		NPBinding.GameServices.LoadAchievements((_achievements, _error) => 
		{				
			// On a null list the cache keeps its previous value and the new result is dropped.
			if (_achievements == null)
				return;
			
			// Load finished
			MyAchievements = _achievements;
		});		
	}
	
	public static void SendAchievement(string globalAchievementId)
	{		
		// Do not process if user is not authenticated
		if (!NPBinding.GameServices.LocalUser.IsAuthenticated)
			return;

		// The report is skipped only when the cache holds this ID as completed, so a null or empty
		// cache lets every report through.
		if(MyAchievements != null && MyAchievements.GetLength(0) > 0) {
			for(int i = 0; i < MyAchievements.GetLength(0); i++ ) {
				if(MyAchievements[i].Identifier == globalAchievementId && MyAchievements[i].Completed) {
					return;
				}
			}
		}
		
		// Report Progress
		double noOfSteps = 1d;
		double innerStep = noOfSteps / NPBinding.GameServices.GetNoOfStepsForCompletingAchievement(globalAchievementId);
		innerStep = 100;
		// The progress sent is 100 whatever ratio was computed above, and the status callback is
		// ignored.
		NPBinding.GameServices.ReportProgressWithGlobalID(globalAchievementId, innerStep, (_status, _error) => 
		{				
		});
	}


	public static void SendAchievement_FirstPlay()
	{
		// These strings are passed unchanged as global achievement IDs to the game service.
		SendAchievement("first_play");
	}
	
	public static void SendAchievement_Facebook()
	{
		SendAchievement("facebook");
	}

	public static void SendAchievement_Review()
	{
		SendAchievement("review");
	}

	public static void SendAchievement_Step()
	{
		// Sends every threshold reached, not just the highest: a best of 450 sends step_50,
		// step_100, step_150, step_200 and step_400, each filtered by the completed-achievement
		// cache.
		int nBestStep = PlayData.GetBestStep();

		if(nBestStep >= 50) {
			SendAchievement("step_50");
		}

		if(nBestStep >= 100) {
			SendAchievement("step_100");
		}
		
		if(nBestStep >= 150) {
			SendAchievement("step_150");
		}
		
		if(nBestStep >= 200) {
			SendAchievement("step_200");
		}
		
		if(nBestStep >= 400) {
			SendAchievement("step_400");
		}

		if(nBestStep >= 600) {
			SendAchievement("step_600");
		}
		
		if(nBestStep >= 1000) {
			SendAchievement("step_1000");
		}
	
		if(nBestStep >= 1500) {
			SendAchievement("step_1500");
		}

		if(nBestStep >= 2000) {
			SendAchievement("step_2000");
		}		
	}

	public static void SendAchievement_Step50()
	{
		// Each single-threshold method reads the best step again and sends only its own
		// achievement.
		int nBestStep = PlayData.GetBestStep();
		
		if(nBestStep >= 50) {
			SendAchievement("step_50");
		}
	}

	public static void SendAchievement_Step100()
	{
		int nBestStep = PlayData.GetBestStep();
		
		if(nBestStep >= 100) {
			SendAchievement("step_100");
		}
	}

	public static void SendAchievement_Step150()
	{
		int nBestStep = PlayData.GetBestStep();
		
		if(nBestStep >= 150) {
			SendAchievement("step_150");
		}
	}

	public static void SendAchievement_Step200()
	{
		int nBestStep = PlayData.GetBestStep();
		
		if(nBestStep >= 200) {
			SendAchievement("step_200");
		}
	}

	public static void SendAchievement_Step400()
	{
		int nBestStep = PlayData.GetBestStep();
		
		if(nBestStep >= 400) {
			SendAchievement("step_400");
		}
	}

	public static void SendAchievement_Step600()
	{
		int nBestStep = PlayData.GetBestStep();
		
		if(nBestStep >= 600) {
			SendAchievement("step_600");
		}
	}

	public static void SendAchievement_Step1000()
	{
		int nBestStep = PlayData.GetBestStep();
		
		if(nBestStep >= 1000) {
			SendAchievement("step_1000");
		}
	}
	
	public static void SendAchievement_Step1500()
	{
		int nBestStep = PlayData.GetBestStep();
		
		if(nBestStep >= 1500) {
			SendAchievement("step_1500");
		}
	}

	public static void SendAchievement_Step2000()
	{
		int nBestStep = PlayData.GetBestStep();
		
		if(nBestStep >= 2000) {
			SendAchievement("step_2000");
		}
	}
}
