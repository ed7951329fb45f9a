/*
 * Tests the rewards paid beside plain throws: offline income on return, the ad that triples it,
 * boosts, rushes and the bonus skittles that lead to them. Each test starts a fresh game through
 * Play with its prefs written first, then runs frames and reads back coins, windows and saved
 * keys. Saved times are Unix seconds kept as strings, so tests move them relative to Play.Now to
 * fake time away. Rush and boost endings follow the wall clock, so waiting for them needs
 * UntilClock.
 */
using System.Linq;
using JalsaZo.Numbers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RewardsTests
{
    /// <summary>
    /// Seconds from now until the time saved under key; a time saved just now reads 0 or a little
    /// below, which is why the asserts take ranges such as -2..0 or 298..300.
    /// </summary>
    static long Saved(string key) => long.Parse(PlayerPrefs.GetString(key)) - Play.Now;
    /// <summary>
    /// Either of the two bonus skittles being shown counts as the bonus round having come.
    /// </summary>
    static bool BonusOnLane() => Play.Shown("Barrel(Clone)") || Play.Shown("Cup(Clone)");

    // Lane 1 earns reward × count × speed × 6 a minute away, for at most a day.
    [Theory]
    [InlineData(0, 100, 0)]
    [InlineData(10, 100, 60)]
    [InlineData(10, 150, 90)]
    [InlineData(2000, 100, 8640)]
    public void OfflineIncomeIsOfferedOnReturnAndCollected(int minutes, int speed, long income)
    {
        // At speed level 100 lane 1 earns 6 a minute, and at 150 it earns 9, so 10 minutes give 60
        // or 90, and 2000 minutes are capped at 1440 × 6 = 8640.
        var host = Play.Game(("Level_0_SpeedUpgrade", speed));
        // Quitting saves AFKStartTime as the current time; it is then backdated by the chosen
        // minutes.
        host.Quit();
        Assert.InRange(Saved("AFKStartTime"), -2, 0);
        PlayerPrefs.SetString("AFKStartTime", (Play.Now - minutes * 60).ToString());

        // Restart keeps the prefs, so the game reads the backdated start and offers the income at
        // once.
        host = Play.Restart();
        Assert.Equal(income > 0, Play.Shown("Windows/Offline"));
        // No time away means no income and no window, so there is nothing to collect.
        if (income == 0) return;
        Assert.Equal(income.Shrink(), Play.Text("Offline/Coins"));
        host.Tap("Offline/Collect");
        Assert.Equal(income, Play.Coins);
        Assert.False(Play.Shown("Windows/Offline"));
    }

    [Fact]
    public void OfflineAdTriplesTheIncome()
    {
        var host = Play.Game(("AFKStartTime", Play.Now - 600));
        host.Tap("Offline/Ad");
        // The ad reward is delayed, so a full second passes before coins are read.
        host.Wait(1);
        Assert.Equal(180, Play.Coins);
        Assert.False(Play.Shown("Windows/Offline"));

        // Collected while the ad's reward waits its half second: the income is paid once.
        host = Play.Game(("AFKStartTime", Play.Now - 600));
        host.Tap("Offline/Ad");
        host.Tap("Offline/Collect");
        host.Wait(1);
        // 60 rather than 180: the plain collect is the one paid.
        Assert.Equal(60, Play.Coins);
    }

    // Away 10 minutes: lane 1's 6 a minute, and 6 more for each boosted minute (all 10 while the
    // boost runs on; 5 when it ended 5 minutes after leaving).
    [Theory]
    [InlineData(3000, 120)]
    [InlineData(-300, 90)]
    public void BoostedMinutesAwayPayTwice(int boostEnd, long income)
    {
        // One now is used for every saved time, so all of them line up to the same second.
        long now = Play.Now;
        // The boost must already be running so that the pause below happens during it.
        var host = Play.Game(("EndBoostTime", now + 3000), ("CountBoosts", 1));
        host.Broadcast("OnApplicationPause", true);
        PlayerPrefs.SetString("AFKStartTime", (now - 600).ToString());
        PlayerPrefs.SetString("ExitTime", (now - 600).ToString());
        PlayerPrefs.SetString("EndBoostTime", (now + boostEnd).ToString());
        // Boost seconds left at leaving: 3000 + 600 covers the whole absence, while -300 + 600 =
        // 300 gives five boosted minutes, 30 extra coins on top of 60.
        PlayerPrefs.SetInt("LeftBoostTime", boostEnd + 600);

        // Resuming pays the time away and uses up the boost time that was left, so LeftBoostTime
        // drops to 0.
        host.Broadcast("OnApplicationPause", false);
        Assert.True(Play.Shown("Windows/Offline"));
        Assert.Equal(income.Shrink(), Play.Text("Offline/Coins"));
        Assert.Equal(0, PlayerPrefs.GetInt("LeftBoostTime"));
    }

    // The same on the next start from the save, before the boost is back on.
    [Fact]
    public void BoostRunningAtQuitPaysTwiceOnTheNextStart()
    {
        long now = Play.Now;
        // LeftBoostTime 720 covers all 600 seconds away, so 60 + 60 = 120, small enough to show
        // without shortening.
        Play.Game(("AFKStartTime", now - 600), ("ExitTime", now - 600), ("EndBoostTime", now + 120), ("LeftBoostTime", 720), ("CountBoosts", 1));
        Assert.Equal("120", Play.Text("Offline/Coins"));
    }

    [Fact]
    public void BonusRoundComesToOneOfTwoBoughtLanesAfterAMinute()
    {
        var host = Play.Game(("Level_0_SpeedUpgrade", 200));
        // With only lane 1 bought no bonus skittle appears, even across 100 game seconds.
        Assert.False(host.Until(BonusOnLane, 100));

        host = Play.Game(("Level_1_buyed", 1), ("Level_0_SpeedUpgrade", 200), ("Level_1_SpeedUpgrade", 200));
        // Until keeps counting from where the previous wait stopped, so 59 and then 40 more
        // seconds bound the minute mark from both sides.
        Assert.False(host.Until(BonusOnLane, 59));
        Assert.True(host.Until(BonusOnLane, 40));
        Assert.True(host.Until(() => Play.Shown("HUD/Bonus") || Play.Shown("HUD/Rush"), 10));
    }

    // In a rush the bonus skittle is always the cup: (level+1)^(x-1)*3, from level 14 0.7 of the last need / 2 or / 3.
    [Theory]
    [InlineData(0, false, 3)]
    [InlineData(0, true, 9)]
    [InlineData(14, false, 67228)]
    [InlineData(25, false, 52209376)]
    public void BonusCupOpensItsWindowAndPays(int level, bool ad, long bonus)
    {
        // A rush still running with two lanes bought makes the bonus skittle a cup, sized by
        // CurrentLevel: level 0 with X 3 gives (0+1)^2 × 3 = 3; level 14 gives 0.7 × 192080 / 2 =
        // 67228, using level 13's need.
        var host = Play.Game(("CurrentLevel", level), ("Level_1_buyed", 1), ("EndRushTime", Play.Now + 30));
        Assert.True(host.Until(() => Play.Shown("HUD/Bonus"), 120));
        // The HUD shows the plain bonus, so the ad's tripled amount is divided back by 3 before
        // comparing.
        Assert.Equal((bonus / (ad ? 3 : 1)).Shrink(), Play.Text("Bonus/Value"));
        host.Tap("Bonus");
        host.Wait(1);
        Assert.True(Play.Shown("BonusWindow"));
        Assert.False(Play.Shown("HUD/Bonus"));

        // Net is taken before and after the tap, so the bonus has to raise coins minus current
        // progress by exactly its value.
        long net = Play.Net;
        host.Tap(ad ? "BonusWindow/Ad" : "BonusWindow/Collect");
        host.Wait(1);
        Assert.Equal(net + bonus, Play.Net);
        Assert.False(Play.Shown("BonusWindow"));
    }

    [Fact]
    public void BarrelHitOffersARush()
    {
        var host = Play.Game(("Level_1_buyed", 1), ("Level_0_SpeedUpgrade", 200), ("Level_1_SpeedUpgrade", 200));
        // The barrel only shows up after the bonus round has come, so up to 900 game seconds are
        // allowed.
        Assert.True(host.Until(() => Play.Shown("HUD/Rush"), 900));
        host.Tap("Rush");
        host.Wait(1);
        Assert.True(MapController.Instance.InRush);
        Assert.InRange(Saved("EndRushTime"), 28, 30);
        Assert.False(Play.Shown("HUD/Rush"));
        Assert.True(Play.Shown("RushTimer"));
        Assert.True(Play.Shown("RushScreen"));
        Assert.Equal(2, Host.FindAll("RushFloorFlame(Clone)").Count());
    }

    [Fact]
    public void SavedRushResumesAtStartAndEndsWhenItsTimeIsUp()
    {
        Play.Game(("EndRushTime", Play.Now - 10));
        Assert.False(MapController.Instance.InRush);

        // Five seconds left resume the rush; lane 4 is bought so that its bank can be hit.
        var host = Play.Game(("EndRushTime", Play.Now + 5), ("Level_3_buyed", 1));
        Assert.True(MapController.Instance.InRush);
        Assert.True(Play.Shown("RushScreen"));
        // Lanes throw themselves at 0.24 × 1.2 = 0.288, past the bank's 0.25.
        Assert.True(host.Until(() => Play.Look("Bank") == "Bank broken", 5));
        Assert.Equal(0.288f, Play.Lane(4).ballSpeed, 3);

        // The rush ends by wall-clock time, so this waits up to 8 real seconds.
        Assert.True(host.UntilClock(() => !MapController.Instance.InRush, 8));
        // A short extra wait lets the screen, timer and flames go away after the flag drops.
        host.Wait(0.1f);
        Assert.False(Play.Shown("RushScreen"));
        Assert.False(Play.Shown("RushTimer"));
        Assert.Empty(Host.FindAll("RushFloorFlame(Clone)"));
    }

    [Fact]
    public void BoostAdsStartThenExtendTheBoost()
    {
        var host = Play.Game();
        // The first ad starts a 5-minute boost, and the button then offers to add 10 minutes.
        host.Tap("Boost");
        host.Wait(1);
        Assert.True(MapController.Instance.InBoost);
        Assert.InRange(Saved("EndBoostTime"), 298, 300);
        Assert.Equal("add 10 min", Play.Text("Boost/Label"));
        Assert.Matches("^(5:00|4:5[0-9])$", Play.Text("BoostTimer/Time"));
        host.Swipe(1, 700);
        host.Wait(2);
        // A boosted throw pays 2 where lane 1 pays 1 without a boost.
        Assert.Equal(2, Play.Coins);

        // The second ad adds 600 seconds to the running boost, giving 900; after two boosts the
        // button is disabled.
        host.Tap("Boost");
        host.Wait(1);
        Assert.InRange(Saved("EndBoostTime"), 898, 900);
        Assert.Equal(2, PlayerPrefs.GetInt("CountBoosts"));
        Assert.False(Host.Find<Button>("HUD/Boost").interactable);
    }

    [Fact]
    public void SavedBoostResumesAndEndsWhenItsTimeIsUp()
    {
        // A saved boost that has already ended does not resume, and its count resets to 0.
        Play.Game(("EndBoostTime", Play.Now - 10), ("CountBoosts", 1));
        Assert.False(MapController.Instance.InBoost);
        Assert.Equal(0, PlayerPrefs.GetInt("CountBoosts"));

        var host = Play.Game(("EndBoostTime", Play.Now + 5), ("CountBoosts", 2));
        Assert.True(MapController.Instance.InBoost);
        Assert.False(Host.Find<Button>("HUD/Boost").interactable);
        // Once the boost ends on the wall clock, the count resets and the button offers the first
        // 5-minute boost again.
        Assert.True(host.UntilClock(() => !MapController.Instance.InBoost, 8));
        host.Wait(0.1f);
        Assert.Equal(0, PlayerPrefs.GetInt("CountBoosts"));
        Assert.Equal("for 5 min", Play.Text("Boost/Label"));
        Assert.False(Play.Shown("BoostTimer"));
        Assert.True(Host.Find<Button>("HUD/Boost").interactable);
    }
}
