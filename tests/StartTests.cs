/*
 * Checks what starting sets up: the consent gate, the main scene's ads, lanes and HUD, the debug
 * keys and the crate that can be tapped. Host is built directly where the consent screen must
 * appear; in the other tests Play supplies a player who has already consented.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewPlayerConsentsFirstAndReturningPlayerGoesStraightIn()
    {
        // Without the consent pref the host stops at the consent screen, and no GameController
        // exists yet.
        PlayerPrefs.DeleteAll();
        var host = new Host(null);
        host.Start();
        Assert.True(Play.Shown("Consent"));
        Assert.False(GameController.Instance);

        // Tapping consent saves result_gdpr = 1 and opens the game.
        host.Tap("Consent");
        host.Wait(0.1f);
        Assert.Equal(1, PlayerPrefs.GetInt("result_gdpr"));
        Assert.False(Play.Shown("Consent"));
        Assert.True(GameController.Instance);

        // Restart keeps that pref, so the consent screen is skipped.
        Play.Restart();
        Assert.False(Play.Shown("Consent"));
        Assert.True(GameController.Instance);
    }

    [Fact]
    public void MainSceneSetsUpAdsLanesAndHud()
    {
        Host host = null;
        // Startup output is captured because the banner reports itself only by printing.
        string log = Play.Output(() => host = Play.Game());
        host.Wait(1);

        Assert.True(AdsController.Instance);
        Assert.Contains("banner shown", log);
        Assert.True(Play.Lane(1).lineBuyed.Value);
        Assert.True(Play.Shown("Lane1/Ball1(Clone)"));
        Assert.True(Play.Shown("Lane1/Upgrades"));
        Assert.Equal("$5", Play.Text("Lane1/Speed/Price"));
        Assert.False(Play.Lane(2).lineBuyed.Value);
        Assert.False(Play.Shown("Lane2/Upgrades"));
        Assert.False(Play.Shown("Lane2/Buy"));
        Assert.Equal("Opens at level 5", Play.Text("Lane2/Notice"));
        Assert.Equal("0", Play.Text("HUD/Coins"));
        Assert.Equal("1", Play.Text("HUD/Level"));
        Assert.Equal(0f, Host.Find<Image>("HUD/Progress").fillAmount);
        Assert.False(Host.Find<Button>("HUD/LevelUp").interactable);
        Assert.False(Play.Shown("Windows/Offline"));
    }

    [Fact]
    public void DebugKeysReloadTheSceneAndAddCoins()
    {
        var host = Play.Game(("Coins", "3"));
        var game = GameController.Instance;
        // R reloads the scene: a new GameController replaces the old one, only one is left, and
        // the saved 3 coins are read back.
        host.Key(KeyCode.R);
        host.Wait(0.1f);
        Assert.NotSame(game, GameController.Instance);
        Assert.Single(Host.FindAll("GameController"));
        Assert.Equal(3, Play.Coins);

        host.Key(KeyCode.Space);
        Assert.Equal(100002, Play.Coins);
    }

    [Fact]
    public void TappingTheCrateBreaksItIntoFourPieces()
    {
        var host = Play.Game();
        // The crate is replaced at once by four pieces, with no frames run in between.
        host.Tap("Crate");
        Assert.Empty(Host.FindAll("Crate"));
        Assert.Equal(4, Enumerable.Range(0, 4).Count(i => Play.Shown($"Crate piece {i}")));
    }
}
