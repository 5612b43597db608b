// The game service, Facebook, in-app purchase and the review reward. The stand-ins keep
// their state for the whole process, so each test brings them to a known state first.
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests drive the game through the GameTest harness: each one fixes the day with PlayedToday,
/// loads the scene, clicks buttons by name, and then checks PlayData, the Screen text or the log in
/// Output. Static fields such as mGameService.MyAchievements, mFacebook.Friends and
/// UnityPurchasing.PaidPurchasesForTests are set directly to force one branch. Facebook and SDK
/// state is reset by reflection to act out a fresh app start. Output is cleared wherever a check
/// must see only the log from a single call.
/// </summary>
public class ServiceTests : GameTest
{
    [Fact]
    public void GameServiceConnectsOnceShowsItsBoardsAndSkipsCompletedAchievements()
    {
        PlayedToday();
        // A saved best of 60 is past the 50 needed for step_50. It is reported later, when a game
        // ends.
        PlayerPrefs.SetInt("BestStep", 60);
        Load();
        Assert.True(PlayData.IsTriedConnectedGameCenter());
        Assert.NotNull(mGameService.MyAchievements);
        // With the list cleared, StartAfterSplash leaves it null, so a start after the first
        // attempt does not sign in again.
        mGameService.MyAchievements = null;
        Find<mGameService>().StartAfterSplash();
        Assert.Null(mGameService.MyAchievements);

        // Pressing the GameCenter button signs in on demand and fills the achievements again.
        Click("GameCenter");
        Assert.NotNull(mGameService.MyAchievements);
        Click("TotalLeaderboard");
        Click("BestLeaderboard");
        Click("Achievements");
        string output = Output.ToString();
        Assert.Contains("[GameServices] leaderboard total_distance", output);
        Assert.Contains("[GameServices] leaderboard best_distance", output);
        Assert.Contains("[GameServices] achievements:", output);

        Click("CloseGameCenter");
        mGameService.MyAchievements = null;
        Click("Play");
        // A failed step ends the game, and the saved best of 60 then completes step_50.
        Step(false);
        Assert.Contains("[GameServices] achievement step_50 at 100%", Output.ToString());
        // Once the state is reloaded, step_50 counts as completed, so sending step achievements
        // again must leave it out.
        mGameService.LoadAchievementState();
        Output.GetStringBuilder().Clear();
        mGameService.SendAchievement_Step();
        Assert.DoesNotContain("step_50", Output.ToString());
    }

    [Fact]
    public void FacebookLoginRewardsOnceAndLogoutShowsTheLoginButton()
    {
        PlayedToday();
        Load();
        Click("FacebookLogin");
        // PlayedToday skips the 200-gold daily reward, so these 1000 gold come only from the
        // login.
        Assert.Equal(1000, PlayData.GetGold());
        Assert.True(PlayData.GetFacebookLoginState());
        string screen = Screen;
        Assert.Contains("[PopupFacebookReward] Title: Facebook login reward", screen);
        // The login button no longer appears among the listed buttons.
        Assert.DoesNotContain("FacebookLogin,", screen);

        Click("FacebookLogout");
        Assert.False(PlayData.GetFacebookLoginState());
        Assert.True(Find<mFacebook>().FacebookLoginButton.gameObject.activeSelf);
    }

    [Fact]
    public void TheBestPostedOnDeathBecomesAFriendMarkerThatBreaksWhenReached()
    {
        PlayedToday();
        Load();
        Click("FacebookLogin");
        Click("CloseFacebookReward");
        Click("Play");
        // Four good steps and one failed step give a best of 5, which is posted when the player
        // dies.
        for (int i = 0; i < 4; i++)
        {
            Step();
        }
        Step(false);
        Assert.Equal(5, PlayData.GetBestStep());

        Load();
        Click("FacebookLogout");
        // Clearing the friend list makes the next login rebuild it from the posted score.
        mFacebook.Friends = null;
        Click("FacebookLogin");
        Assert.Contains("friend markers: Player (best 5) on its tile", Screen);
        // The marker hangs under its tile, so the tile's Step must equal the best score.
        mTile tile = mFacebook.Friends[0].FriendObject.transform.parent.GetComponent<mTile>();
        Assert.Equal(5, tile.Step);
        Assert.True(tile.IsHaveFriend);

        Click("CloseFacebookReward");
        Click("Play");
        int gold = PlayData.GetGold();
        // Starting from step 1, four steps reach tile 5. Passing the friend pays one gold and
        // lowers its flag.
        for (int i = 0; i < 4; i++)
        {
            Step();
        }
        Assert.Equal(gold + 1, PlayData.GetGold());
        Assert.False(mFacebook.Friends[0].FriendObject.GetComponent<aniFriendBox>().FlagFriend.activeSelf);
    }

    [Fact]
    public void CachedScoresArePlacedAgainAtTheNextStart()
    {
        PlayedToday();
        Load();
        Click("FacebookLogin");
        // This is one cached friend score of 7. The following start places it without a login.
        PlayData.SetFriends((System.Collections.Generic.IDictionary<string, object>)Facebook.MiniJSON.Json.Deserialize(
            "{\"data\":[{\"user\":{\"id\":\"7\",\"name\":\"Ann\"},\"score\":7}]}"));

        // The next start of the app: the Facebook SDK starts again, not yet set up.
        typeof(FB).GetProperty("IsInitialized").GetSetMethod(true).Invoke(null, new object[] { false });
        // Clearing the token along with IsInitialized makes the next Load act like a cold start.
        typeof(AccessToken).GetProperty("CurrentAccessToken").GetSetMethod(true).Invoke(null, new object[] { null });
        Load();
        Assert.Contains("friend markers: Ann (best 7) on its tile", Screen);
    }

    [Fact]
    public void StoreShowsItsProductsAndAnUnpaidPurchaseCreditsNothing()
    {
        PlayedToday();
        Load();
        Click("Store");
        // Before any payment, the panel shows 0 coins and a price of 0.
        Assert.Contains("[PanelIAP] Coins: 0 | Title: gold_1 | Price: 0 | Title: gold_2", Screen);
        Click("Product1");
        Click("Product2");
        // Both purchases are declined, so the gold stays at 0.
        Assert.Contains("[Store] gold_1: payment declined", Output.ToString());
        Assert.Equal(0, PlayData.GetGold());
        Assert.Contains("[Store] gold_2: payment declined", Output.ToString());
    }

    [Fact]
    public void EachPaidProductButtonCreditsItsOwnGold()
    {
        PlayedToday();
        // This switch lets purchases succeed for the rest of the test.
        UnityPurchasing.PaidPurchasesForTests = true;
        int[] gold = { 3000, 10000, 20000, 30000 };
        int total = 0;
        for (int i = 0; i < 4; i++)
        {
            // Gold is kept across loads, so it adds up: 3000, then 13000, 33000 and 63000.
            Load();
            Click("Store");
            Click("Product" + (i + 1));
            total += gold[i];
            Assert.Equal(total, PlayData.GetGold());
            // The coin label updates a moment after the purchase, hence the wait.
            Wait(0.3f);
            Assert.Equal(total.ToString(), Find<IAPManager>().CoinValue.text);
        }
    }

    [Fact]
    public void TheReviewPromptOnThe62ndPlayIsRewardedOnceBackFromTheBackground()
    {
        PlayedToday();
        // With 61 plays saved, this play is the 62nd, which triggers the review prompt.
        PlayerPrefs.SetInt("PlayCount", 61);
        Load();
        Click("Play");
        DieAndWaitForGameOver();
        Assert.Contains("[Review]", Output.ToString());
        // No gold is paid until the app comes back from the background.
        Assert.Equal(0, PlayData.GetGold());

        Assert.Null(Program.Command("foreground", ""));
        Wait(0.5f);
        Assert.Equal(1000, PlayData.GetGold());
        Assert.Contains("[PopupReview] Title: Thanks for your review!", Screen);
        // A second return and a reload must not pay the 1000 gold again.
        Assert.Null(Program.Command("foreground", ""));
        Load();
        Assert.Equal(1000, PlayData.GetGold());
    }
}
