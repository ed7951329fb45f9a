/*
 * Checks lane upgrades: buying speed, reward and count, their caps, and the cost formula. Levels
 * and prices are read from the Level and Price texts of lane 1's buttons, while the formula test
 * calls GetUpgradeCost directly with saved upgrade values.
 */
using UnityEngine.UI;
using Xunit;
using static Storage.Enums;

public class UpgradeTests
{
    [Theory]
    [InlineData("Speed", 100, 95, "1", "$10")]
    [InlineData("Reward", 100, 92, "2", "$16")]
    [InlineData("Count", 100, 96, "2", "$16")]
    [InlineData("Speed", 4, 4, "0", "$5")]
    public void LaneUpgradeTakesItsCostAndRaisesItsLevel(string upgrade, int coins, int left, string level, string price)
    {
        // With 100 coins speed costs 5, reward 8 and count 4. With only 4 coins the speed cost of
        // 5 can't be paid, so nothing changes.
        var host = Play.Game(("Coins", coins.ToString()));
        host.Tap("Lane1/" + upgrade);
        Assert.Equal(left, Play.Coins);
        Assert.Equal(level, Play.Text($"Lane1/{upgrade}/Level"));
        Assert.Equal(price, Play.Text($"Lane1/{upgrade}/Price"));
        Assert.Equal(left.ToString(), Play.Text("HUD/Coins"));
    }

    [Theory]
    [InlineData("Speed", 199, "100")]
    [InlineData("Reward", 198, "100")]
    [InlineData("Count", 9, "10")]
    public void LaneUpgradeStopsAtItsMaximum(string upgrade, int value, string level)
    {
        // The saved value is one step below the cap, so a single tap reaches it; the button then
        // shows MAX and is disabled, and a second tap takes nothing.
        var host = Play.Game(("Coins", "1000"), ($"Level_0_{upgrade}Upgrade", value));
        host.Tap("Lane1/" + upgrade);
        long left = Play.Coins;
        Assert.True(left < 1000);
        Assert.Equal(level, Play.Text($"Lane1/{upgrade}/Level"));
        Assert.Equal("MAX", Play.Text($"Lane1/{upgrade}/Price"));
        Assert.False(Host.Find<Button>("Lane1/" + upgrade).interactable);
        host.Tap("Lane1/" + upgrade);
        Assert.Equal(left, Play.Coins);
    }

    [Theory]
    [InlineData(UpgradeType.Speed, 3, 120, false, 15 * 21 * 5)]
    [InlineData(UpgradeType.Reward, 3, 110, false, 15 * 11 * 8)]
    [InlineData(UpgradeType.Reward, 3, 110, true, 15 * 11 * 8)]
    [InlineData(UpgradeType.Count, 3, 3, false, 6 * 6 * 15 * 9)]
    [InlineData(UpgradeType.Count, 10, 5, false, 100L * 250000 * 100)]
    public void UpgradeCostFollowsItsFormula(UpgradeType type, int lane, int value, bool boost, long cost)
    {
        // EndBoostTime 0 means there is no boost. The two reward rows show that a running boost
        // leaves the cost the same.
        Play.Game(($"Level_{lane - 1}_{type}Upgrade", value), ("EndBoostTime", boost ? Play.Now + 100 : 0));
        Assert.Equal(boost, MapController.Instance.InBoost);
        Assert.Equal(cost, GameController.Instance.GetUpgradeCost(type, Play.Lane(lane)));
    }
}
