// The rules under the game: PlayData's saved values and mLevel's key maps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Facebook.MiniJSON;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests PlayData's saved values and mLevel's key maps without playing a run. PlayData reads and
/// writes PlayerPrefs, and each test starts from an empty save folder, so every default shown is
/// the fresh-save value. The owned-character list is stored as a base64 string of a BinaryFormatter
/// stream. The sound flags use 0 for unset, 1 for off and 2 for on. The gift countdown is shown as
/// minutes and seconds left in an hour, counted from the saved stamp.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void BestStepChangesOnlyOnAStrictlyHigherStep()
    {
        // Returns true only when the step is strictly above the stored best; equal or lower steps
        // return false and leave the best unchanged.
        Assert.True(PlayData.SetBestStep(5));
        Assert.False(PlayData.SetBestStep(5));
        Assert.False(PlayData.SetBestStep(4));
        Assert.Equal(5, PlayData.GetBestStep());
        Assert.True(PlayData.SetBestStep(6));
        Assert.Equal(6, PlayData.GetBestStep());
        // The best that was replaced is kept as the last best.
        Assert.Equal(5, PlayData.GetBestStepLast());
    }

    [Fact]
    public void LettersAreSetReadAndSpentAndOutOfRangeIndicesIgnored()
    {
        // Only indices 0 to 4 exist, so -1 and 5 are ignored.
        PlayData.SetAlphabet(-1);
        PlayData.SetAlphabet(5);
        PlayData.SetAlphabet(1);
        PlayData.SetAlphabet(3);
        Assert.Equal(new[] { false, true, false, true, false }, PlayData.GetAlphabet());
        // The bonus needs all five letters, and two are not enough.
        Assert.False(PlayData.IsHaveBonus());
        PlayData.SetAlphabet(0);
        PlayData.SetAlphabet(2);
        PlayData.SetAlphabet(4);
        Assert.True(PlayData.IsHaveBonus());
        // Spending the letters clears all five slots.
        PlayData.UseAlphabet();
        Assert.Equal(new bool[5], PlayData.GetAlphabet());
    }

    [Fact]
    public void OwnedCharactersRoundTripAndTheReaderRefusesAnyOtherType()
    {
        // A fresh save already owns character 1.
        Assert.Equal(new List<int> { 1 }, PlayData.GetChrStoreData());
        PlayData.AddChrStoreData(4);
        PlayData.AddChrStoreData(6);
        // Ids come back in the order they were added.
        Assert.Equal(new List<int> { 1, 4, 6 }, PlayData.GetChrStoreData());
        Assert.True(PlayData.IsHaveChr(6));
        Assert.False(PlayData.IsHaveChr(2));

        var stream = new MemoryStream();
#pragma warning disable SYSLIB0011
        new BinaryFormatter().Serialize(stream, new List<string> { "1" });
#pragma warning restore SYSLIB0011
        PlayerPrefs.SetString("ChrStoreData", Convert.ToBase64String(stream.ToArray()));
        // A stream holding a list of strings instead of ints makes the reader throw rather than
        // return a list.
        Assert.Throws<SerializationException>(() => PlayData.GetChrStoreData());
    }

    [Fact]
    public void FriendsJsonRoundTrips()
    {
        // There is no saved friend list until one is set.
        Assert.Null(PlayData.GetFriends());
        const string json = "{\"data\":[{\"user\":{\"id\":\"7\",\"name\":\"Ann\"},\"score\":12}]}";
        PlayData.SetFriends((IDictionary<string, object>)Json.Deserialize(json));
        IDictionary<string, object> friends = PlayData.GetFriends();
        // Serializing the list back gives the same string, so nothing is lost on the round trip.
        Assert.Equal(json, Json.Serialize(friends));
        var ann = (Dictionary<string, object>)((List<object>)friends["data"])[0];
        // Convert.ToInt32 accepts whichever numeric type the parser returns for 12.
        Assert.Equal(12, Convert.ToInt32(ann["score"]));
    }

    [Fact]
    public void SoundSettingsStoreZeroAsUnsetOneAsOffAndTwoAsOn()
    {
        Assert.True(PlayData.GetIsBGMOn());
        // Reading an unset flag returns on and writes 2 back to the save.
        Assert.Equal(2, PlayerPrefs.GetInt("BgmOn"));
        PlayData.SetIsBGMOn(false);
        Assert.Equal(1, PlayerPrefs.GetInt("BgmOn"));
        Assert.False(PlayData.GetIsBGMOn());

        Assert.True(PlayData.GetIsSfxOn());
        Assert.Equal(2, PlayerPrefs.GetInt("SfxOn"));
        PlayData.SetIsSfxOn(false);
        Assert.Equal(1, PlayerPrefs.GetInt("SfxOn"));
        Assert.False(PlayData.GetIsSfxOn());
        PlayData.SetIsSfxOn(true);
        Assert.True(PlayData.GetIsSfxOn());
    }

    [Fact]
    public void GiftCountdownRunsAnHourFromTheStampAndDatesStampedInOneLanguageReadInAnother()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // Stamps the attendance date under Korean culture so the next read, under English
            // culture, has to parse a date written in another culture.
            CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
            // Before anything is stamped, the countdown reads a full hour; one second may tick
            // away before the read.
            Assert.Contains(PlayData.GetRemainGiftTimeString(), new[] { "60:00", "59:59" });
            PlayData.SetLastAttendanceDate();
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Assert.Contains(PlayData.GetRemainGiftTimeString(), new[] { "60:00", "59:59" });
            // The date stamped under ko-KR still reads as today under en-US.
            Assert.False(PlayData.IsFirstPlayOnToday());
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        PlayerPrefs.SetString("LastGiftTime", DateTime.Now.AddSeconds(-1000).ToString(CultureInfo.InvariantCulture));
        // 3600 - 1000 = 2600 seconds, which is 43 minutes 20 seconds; 43:19 allows for a second
        // passing.
        Assert.Contains(PlayData.GetRemainGiftTimeString(), new[] { "43:20", "43:19" });
        PlayerPrefs.SetString("LastGiftTime", DateTime.Now.AddSeconds(-3595).ToString(CultureInfo.InvariantCulture));
        // 3600 - 3595 = 5 seconds are left.
        Assert.Contains(PlayData.GetRemainGiftTimeString(), new[] { "00:05", "00:04" });
    }

    [Fact]
    public void LevelKeyMapsMarkWhereTheFacingChanges()
    {
        // Ways into the tiles: start left, then left, right, right, left.
        Vector3[] at = { Vector3.zero, new Vector3(-32f, 0f, 0f), new Vector3(-32f, 0f, 32f), new Vector3(-32f, 0f, 64f), new Vector3(-64f, 0f, 64f) };
        // Each tile needs an mTile component so its facing can be written.
        var level = new GameObject("Level").AddComponent<mLevel>();
        level.Tiles = Array.ConvertAll(at, p =>
        {
            var tile = new GameObject("Tile");
            tile.AddComponent<mTile>();
            tile.transform.position = p;
            return tile;
        });
        level.generateMetaInfo(true, -1);
        // Directions is true where the way into a tile is to the left.
        Assert.Equal(new[] { true, true, false, false, true }, level.Directions);
        // KeyMaps is true where the facing differs from the previous tile: at index 2 it goes from
        // left to right, and at index 4 from right to left.
        Assert.Equal(new[] { false, false, true, false, true }, level.KeyMaps);
        // Tile 2 is entered to the right, so its left flag is false.
        Assert.False(level.Tiles[2].GetComponent<mTile>().IsDirLeft);
    }
}
