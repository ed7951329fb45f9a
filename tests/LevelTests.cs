/*
 * Checks the game's level-up and lane-buying rules by their results in coins, levels, labels and
 * shown objects. Each test starts Play.Game with key/value pairs such as CurrentLevel,
 * CurrentProgress and Coins, then taps named objects through the returned host and waits for later
 * frames. Play's Coins, Shown, Text and Lane read the state back, and GameController.Instance and
 * AdsController.Instance are read or called directly.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// As CurrentProgress this value lets LevelUp open, and as Coins it pays even lane 10's 99.6BB
    /// cost.
    /// </summary>
    const string Full = "1000000000000000";

    [Fact]
    public void LaneIsBoughtFromItsLevelWithItsCost()
    {
        var host = Play.Game(("CurrentLevel", 3), ("CurrentProgress", Full), ("Coins", "100"));
        host.Tap("Lane2/Buy");
        // At level 3, lane 2 still shows its notice (see the theory below), so this tap buys
        // nothing.
        Assert.False(Play.Lane(2).lineBuyed.Value);

        host.Tap("LevelUp");
        host.Tap("LevelUp/Collect");
        host.Wait(1);
        // The 100 coins plus the level-3 bonus of 80 give 180, and at level 4 lane 2 shows its
        // cost of 120; buying it then leaves 180 - 120 = 60.
        Assert.Equal(180, Play.Coins);
        Assert.True(Play.Shown("Lane2/Buy"));
        Assert.False(Play.Shown("Lane2/Notice"));
        Assert.Equal("120", Play.Text("Lane2/Cost"));
        Assert.False(Play.Shown("Lane3/Buy"));

        host.Tap("Lane2/Buy");
        Assert.Equal(60, Play.Coins);
        Assert.True(Play.Lane(2).lineBuyed.Value);
        host.Wait(1);
        Assert.False(Play.Shown("Lane2/Door"));
        Assert.True(Play.Shown("Lane2/Upgrades"));
        Assert.True(Play.Shown("Lane2/Ball2(Clone)"));
    }

    [Fact]
    public void LaneIsNotBoughtWithTooFewCoins()
    {
        // 119 is one coin short of lane 2's cost of 120 at level 4, so the coins, the lane and the
        // button all stay as they were.
        var host = Play.Game(("CurrentLevel", 4), ("Coins", "119"));
        host.Tap("Lane2/Buy");
        Assert.Equal(119, Play.Coins);
        Assert.False(Play.Lane(2).lineBuyed.Value);
        Assert.True(Play.Shown("Lane2/Buy"));
    }

    /// <summary>
    /// Shown levels run one above CurrentLevel. Lane 2 reads "Opens at level 5" at CurrentLevel 3
    /// and shows its cost from 4, lane 3 opens at 9 and lane 10 at 44. The Buy button shows exactly
    /// when the cost does.
    /// </summary>
    [Theory]
    [InlineData(2, 3, "Notice", "Opens at level 5")]
    [InlineData(2, 4, "Cost", "120")]
    [InlineData(3, 8, "Notice", "Opens at level 10")]
    [InlineData(3, 9, "Cost", "73.81K")]
    [InlineData(4, 14, "Cost", "432.2K")]
    [InlineData(10, 43, "Notice", "Opens at level 45")]
    [InlineData(10, 44, "Cost", "99.6BB")]
    public void LockShowsItsLevelOrItsCost(int lane, int level, string label, string text)
    {
        Play.Game(("CurrentLevel", level));
        Assert.True(Play.Shown($"Lane{lane}/{label}"));
        Assert.Equal(label == "Cost", Play.Shown($"Lane{lane}/Buy"));
        Assert.Equal(text, Play.Text($"Lane{lane}/{label}"));
    }

    [Fact]
    public void LastLaneBoughtTurnsTheSoonLabelOn()
    {
        var host = Play.Game(("CurrentLevel", 44), ("Coins", Full));
        var label = Host.Find<TextMeshProUGUI>("SoonLevel/Label");
        Assert.Equal("More lanes later", label.text);
        host.Tap("Lane10/Buy");
        Assert.True(Play.Lane(10).lineBuyed.Value);
        Assert.Equal("SOON", label.text);
        Assert.Equal(28, label.fontSize);
        Assert.False(label.enableAutoSizing);

        // The SOON label is kept across a restart of the game.
        Play.Restart();
        Assert.Equal("SOON", Play.Text("SoonLevel/Label"));
    }

    // Below level 14 the bonus is (level+1)^(x-1)*5; from 14 the last need / 2, or / 3 past shown level 25.
    [Theory]
    [InlineData(0, "5", 5)]
    [InlineData(6, "245", 245)]
    [InlineData(7, "2.56K", 2560)]
    [InlineData(13, "13.72K", 13720)]
    [InlineData(14, "96.04K", 96040)]
    [InlineData(24, "58.88M", 58882756)]
    [InlineData(25, "74.58M", 74584824)]
    public void LevelUpPaysItsBonusAndRaisesTheLevel(int level, string label, long bonus)
    {
        var host = Play.Game(("CurrentLevel", level), ("CurrentProgress", Full));
        host.Tap("LevelUp");
        Assert.True(Play.Shown("Windows/LevelUp"));
        Assert.Equal(label, Play.Text("LevelUp/Bonus"));

        host.Tap("LevelUp/Collect");
        host.Wait(1);
        Assert.Equal(bonus, Play.Coins);
        Assert.Equal(level + 1, GameController.Instance.CurrentLevel.Value);
        Assert.Equal(0, GameController.Instance.CurrentProgress.Value);
        // HUD/Level shows one above CurrentLevel, so a rise to level + 1 reads as level + 2.
        Assert.Equal((level + 2).ToString(), Play.Text("HUD/Level"));
        Assert.False(Play.Shown("Windows/LevelUp"));
    }

    [Fact]
    public void LevelUpAdTriplesTheBonusOnce()
    {
        // Level 2's bonus is 45, and the ad pays three times that, 135.
        var host = Play.Game(("CurrentLevel", 2), ("CurrentProgress", "135"));
        host.Tap("LevelUp");
        host.Tap("LevelUp/Ad");
        host.Wait(2);
        Assert.Equal(135, Play.Coins);
        Assert.Equal(3, GameController.Instance.CurrentLevel.Value);
        Assert.False(Play.Shown("Windows/LevelUp"));

        // Collect and the ad at once still pay a single bonus.
        host = Play.Game(("CurrentLevel", 2), ("CurrentProgress", "135"));
        host.Tap("LevelUp");
        host.Tap("LevelUp/Collect");
        // An ad tapped after Collect adds nothing, so the coins stay at the single 45.
        host.Tap("LevelUp/Ad");
        host.Wait(2);
        Assert.Equal(45, Play.Coins);
        Assert.Equal(3, GameController.Instance.CurrentLevel.Value);
    }

    // An interstitial within the chance is shown, and the caller goes on once it closes.
    [Fact]
    public void InterstitialWithinTheChanceRunsTheCallbackWhenClosed()
    {
        Play.Game();
        bool closed = false;
        // With a chance of 100 the ad shows, and Play.Output returns what was logged during the
        // call.
        string log = Play.Output(() => AdsController.Instance.TryShowInterstitial(100, () => closed = true));
        Assert.Contains("[Appodeal] interstitial shown", log);
        Assert.True(closed);
    }
}
