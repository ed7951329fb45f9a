/*
 * Checks the game's number rules: progress needed per level, the X band for each level, shortened
 * money text, small math helpers and the saved value wrappers. The GameController tests start a
 * game first so that the instance exists; the helper and save tests need no game.
 */
using JalsaZo.Numbers;
using JalsaZo.Saves.Variables;
using UnityEngine;
using Xunit;

public class RulesTests
{
    [Fact]
    public void NeedProgressGrowsByBandBelowFourteenAndByOnePointNineFromIt()
    {
        Play.Start();
        var game = GameController.Instance;
        // With no argument the current level is used, which gives 5 for a new player.
        Assert.Equal(5, game.NeedProgress());
        Assert.Equal(1715, game.NeedProgress(6));
        Assert.Equal(20480, game.NeedProgress(7));
        Assert.Equal(192080, game.NeedProgress(13));
        // From level 14 on, each level multiplies level 13's 192080 by 1.9 once more, so level 20
        // is 192080 × 1.9^7, cast to long the same way.
        Assert.Equal((long)(192080 * Mathf.Pow(1.9f, 1)), game.NeedProgress(14));
        Assert.Equal((long)(192080 * Mathf.Pow(1.9f, 7)), game.NeedProgress(20));
    }

    [Theory]
    [InlineData(0, 3)]
    [InlineData(6, 3)]
    [InlineData(7, 4)]
    [InlineData(13, 4)]
    [InlineData(14, 6)]
    [InlineData(18, 6)]
    [InlineData(19, 7)]
    public void GlobalXChangesAtItsBandEdges(int level, int x)
    {
        Play.Start();
        Assert.Equal(x, GameController.Instance.GetGlobalX(level));
    }

    [Theory]
    [InlineData(999L, "999")]
    [InlineData(1000L, "1K")]
    [InlineData(1550L, "1.55K")]
    [InlineData(123456L, "123.5K")]
    [InlineData(1000000L, "1M")]
    [InlineData(250000000L, "250M")]
    [InlineData(1000000000L, "1B")]
    [InlineData(1000000000000L, "1BB")]
    [InlineData(1000000000000000L, "1AA")]
    public void ShrinkShortensAtEachThousand(long value, string text)
    {
        Assert.Equal(text, value.Shrink());
    }

    [Fact]
    public void PercentFromNumberGivesPercentOrShare()
    {
        Assert.Equal(25f, xMathf.PercentFromNumber(1, 4));
        Assert.Equal(0.25f, xMathf.PercentFromNumber(1L, 4L, true));
        Assert.Equal(8f, 2f.CycleSum(3));
        Assert.Equal("1,234,567", xShrink.Format(1234567L));
    }

    [Fact]
    public void SavedValuesAreReadBackUnderTheirKey()
    {
        // Prefs are wiped, so the first read returns the default passed to the constructor.
        PlayerPrefs.DeleteAll();
        Assert.Equal(5, new sint("Int", 5).Value);
        new sint("Int", 5).Value = 7;
        new slong("Long", 0).Value = 12345678901234L;
        new sbool("Bool", false).Value = true;
        // New wrappers under the same keys read the stored values back, which shows the values
        // live in PlayerPrefs and not in the object.
        Assert.Equal(7, new sint("Int", 5).Value);
        Assert.Equal(12345678901234L, new slong("Long", 0).Value);
        Assert.True(new sbool("Bool", false).Value);
    }
}
