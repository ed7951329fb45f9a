/*
 * Checks throwing: the swipe sets the ball's speed, the speed decides how far each lane's skittle
 * breaks, and the lane's reward is paid. Lanes are bought through Level_{n-1}_buyed prefs, and
 * Swipe takes a lane number and a length in pixels. The types array gives each lane's skittle, so
 * Play.Look can find it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ThrowTests
{
    /// <summary>
    /// Index n - 1 holds the skittle of lane n.
    /// </summary>
    static readonly string[] types = { "Bowling", "Bottle", "Melon", "Bank", "Burger", "Dynamite", "Phone", "Bear", "Vine", "Bulb" };

    [Fact]
    public void SwipeThrowsLaneOnesBallAndItsPinPays()
    {
        var host = Play.Game();
        host.Wait(1);
        host.Scroll(400);
        host.Wait(3);
        // Scrolling the view does not throw, so no coins are earned.
        Assert.Equal(0, Play.Coins);

        // 1000 px over 0.25 s is 4000 px/s.
        host.Swipe(1, 1000);
        // 4000 px/s × 0.00008 is clamped to 0.225, × 1.1 at speed level 0.
        Assert.Equal(0.2475f, Play.Lane(1).ballSpeed, 3);
        // A swipe at a ball in flight adds half its speed: 1200 px/s × 0.00008 / 2.
        host.Swipe(1, 300);
        Assert.Equal(0.2955f, Play.Lane(1).ballSpeed, 3);
        // The pin pays 1 coin and also 1 progress, a fifth of level 1's need of 5, which gives the
        // 0.2 fill.
        Assert.True(host.Until(() => Play.Coins == 1, 2));
        Assert.Equal("+$1", Play.Text("FlyLabel(Clone)/Money"));
        Assert.Equal(1, GameController.Instance.CurrentProgress.Value);
        Assert.Equal("1", Play.Text("HUD/Coins"));
        Assert.Equal(0.2f, Host.Find<Image>("HUD/Progress").fillAmount, 3);
        // The lane's skittle is back within three seconds of the hit.
        Assert.True(host.Until(() => Play.Shown("Lane1/Bowling(Clone)"), 3));
    }

    // Swipe speed is pixels per second × 0.00008 × 1.1 at the start: 100 px in 0.25 s make 0.0352.
    [Theory]
    [InlineData(2, 190, "blank")]
    [InlineData(2, 210, "Bottle cracked")]
    [InlineData(2, 440, "Bottle cracked")]
    [InlineData(2, 470, "gone")]
    [InlineData(3, 415, "Melon cracked")]
    [InlineData(3, 440, "Melon broken")]
    [InlineData(3, 610, "Melon broken")]
    [InlineData(3, 640, "hidden")]
    [InlineData(4, 500, "blank")]
    [InlineData(4, 525, "Bank cracked")]
    [InlineData(5, 330, "Burger cracked")]
    [InlineData(5, 350, "Burger broken")]
    [InlineData(5, 500, "gone")]
    [InlineData(6, 190, "blank")]
    [InlineData(6, 330, "Dynamite cracked")]
    [InlineData(6, 350, "gone")]
    [InlineData(7, 415, "Phone cracked")]
    [InlineData(7, 440, "gone")]
    [InlineData(8, 470, "Bear cracked")]
    [InlineData(8, 500, "gone")]
    [InlineData(9, 415, "Vine cracked")]
    [InlineData(9, 440, "gone")]
    [InlineData(10, 470, "Bulb cracked")]
    [InlineData(10, 500, "gone")]
    public void EachSkittleBreaksByHitSpeedAndPaysItsLaneReward(int lane, int pixels, string look)
    {
        // Only the tested lane is bought. For example, lane 2 at 210 px gives 840 × 0.00008 × 1.1
        // ≈ 0.0739, which cracks the bottle, while 190 px gives ≈ 0.0669 and leaves it blank.
        var host = Play.Game(($"Level_{lane - 1}_buyed", 1));
        host.Wait(1);
        host.Swipe(lane, pixels);
        // Coins arrive once the ball hits, whatever the skittle ends up looking like.
        Assert.True(host.Until(() => Play.Coins > 0));
        Assert.Equal(look, Play.Look(types[lane - 1]));
        Assert.Equal(Play.Lane(lane).SkittleReward, Play.Coins);
        // A skittle gone to pieces leaves Piece1 behind; a hidden melon leaves its break effect.
        if (look == "gone") Assert.True(Play.Shown("Piece1"));
        if (look == "hidden") Assert.True(Play.Shown("MelonBreak(Clone)"));
    }

    [Fact]
    public void AfterASpeedUpgradeBallsThrowThemselves()
    {
        var host = Play.Game(("Coins", "5"));
        host.Wait(1);
        // Five coins pay exactly for the first speed upgrade.
        host.Tap("Lane1/Speed");
        Assert.Equal(0, Play.Coins);
        host.Swipe(1, 700);
        host.Wait(2);
        Assert.Equal(1, Play.Coins);
        // After the first throw by hand lane 1 throws by itself, so 20 more seconds add at least
        // two coins.
        host.Wait(20);
        Assert.True(Play.Coins >= 3);
    }

    [Fact]
    public void RateUsPromptComesWithLaneTwosBallAndAnAnswerStopsIt()
    {
        var host = Play.Game(("Level_1_buyed", 1));
        host.Wait(1);
        // The prompt only prints, so output is captured around each throw; lane 1's ball does not
        // bring it.
        string log = Play.Output(() => { host.Swipe(1, 700); host.Wait(3); });
        Assert.DoesNotContain("[RateUs]", log);

        log = Play.Output(() => { host.Swipe(2, 700); host.Wait(3); });
        Assert.Contains("[RateUs] Like this game?", log);
        // Shown again while unanswered: only the latest prompt's handler waits for the answer.
        host.Wait(1);
        log = Play.Output(() => { host.Swipe(2, 700); host.Wait(3); });
        Assert.Contains("[RateUs] Like this game?", log);
        Assert.Single(AndroidRateUsPopUp.OnRateUs.GetInvocationList());
        // Answering with remind sets RateUsLevel to -1, and after that lane 2's throws no longer
        // prompt.
        AndroidRateUsPopUp.OnRateUs(RateUsMessageState.REMIND);
        Assert.Equal(-1, PlayerPrefs.GetInt("RateUsLevel"));

        host.Wait(1);
        log = Play.Output(() => { host.Swipe(2, 700); host.Wait(3); });
        Assert.DoesNotContain("[RateUs]", log);
    }
}
