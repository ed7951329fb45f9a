/*
 * Checks the interface: the settings window, tutorial monologs and hand hints, ad buttons and how
 * the layout fits the screen. Monolog reads the single active monolog text, and Single fails the
 * test if none or several are active. Tests use Play.Start where a tutorial has to show and
 * Play.Game where every tutorial must stay out of the way.
 */
using System.Linq;
using JalsaZo.Device;
using JalsaZo.Modules.Settings;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Storage.Enums;

public class UiTests
{
    static string Monolog() => Host.FindAll("Monolog/Text").Single(o => o.activeInHierarchy).GetComponent<TMPro.TextMeshProUGUI>().text;

    [Fact]
    public void SettingsWindowTogglesVibration()
    {
        var host = Play.Game();
        Assert.True(xVibration.VibroOn);
        host.Tap("Settings");
        Assert.True(Play.Shown("Windows/Settings"));
        Assert.True(Play.Shown("Vibro/On"));

        // The toggle changes both the settings value and the vibration flag, and swaps the On and
        // Off icons.
        host.Tap("Settings/Vibro");
        Assert.False(Settings.VibroOn);
        Assert.False(xVibration.VibroOn);
        Assert.False(Play.Shown("Vibro/On"));
        Assert.True(Play.Shown("Vibro/Off"));
        host.Tap("Settings");
        Assert.False(Play.Shown("Windows/Settings"));

        // The choice is saved: after a restart vibration is still off, and the window still shows
        // Off.
        Play.Restart();
        Assert.False(xVibration.VibroOn);
        Play.Restart().Tap("Settings");
        Assert.True(Play.Shown("Vibro/Off"));
    }

    [Fact]
    public void FirstBallShowsAMonologThatPausesTheGameUntilClosed()
    {
        // Start rather than Game, so that the first tutorial shows.
        var host = Play.Start();
        host.Wait(1);
        Assert.True(Play.Shown("Tutorial/Fullscreen"));
        Assert.Equal("Swipe along the lane to throw the ball!", Monolog());
        // The monolog pauses the game with a zero time scale and blocks other buttons, such as
        // Settings.
        Assert.Equal(0, Time.timeScale);
        host.Tap("Settings");
        Assert.False(Play.Shown("Windows/Settings"));

        host.Tap("Tutorial/Close");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Play.Shown("Tutorial/Fullscreen"));
        host.Swipe(1, 700);
        host.Wait(2);
        Assert.Equal(1, Play.Coins);

        // Once closed, the tutorial counts as seen and does not return after a restart.
        Play.Restart().Wait(1);
        Assert.False(Play.Shown("Tutorial/Fullscreen"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void AffordableUpgradeGetsAHintUntilItIsBought()
    {
        // Tutorial 0 is marked seen, and 5 coins are enough for lane 1's speed upgrade, so the
        // upgrade hint comes next.
        var host = Play.Start(("Tutorial_0_Views", 1), ("FullscreenTutorial_0_Showed", 1), ("Coins", "5"));
        host.Wait(1);
        Assert.Equal("Upgrades make your lane faster and richer.", Monolog());
        host.Tap("Tutorial/Close");
        var hand = TutorialController.Instance.TapRoot;
        var button = Host.FindAll("Lane1/Speed").First().transform;
        Assert.Equal(TutorialHandType.Tap, TutorialController.Instance.LastTutorialHandType);
        // The hand sits 0.2 units below the button, and the hint counts one view.
        Assert.Equal(button.position - new Vector3(0, 0.2f), hand.position);
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial_1_Views"));

        host.Tap("Lane1/Speed");
        button.position += Vector3.right;
        host.Wait(0.1f);
        // The button moved after the purchase but the hand stayed at its old place, 1 unit left of
        // the new one, so it stopped following.
        Assert.Equal(button.position - new Vector3(1, 0.2f), hand.position);
    }

    // A new hint stops the running one, and hiding the hand with no ID stops whichever runs.
    [Fact]
    public void OnlyOneHandHintRunsAndHidingTheHandStopsIt()
    {
        var host = Play.Game(("Tutorial_3_Views", 0), ("Tutorial_4_Views", 0));
        var tutorial = TutorialController.Instance;
        var hand = tutorial.TapRoot;
        var speed = Host.FindAll("Lane1/Speed").First().transform;
        // The second hint with ID 3 replaces the first; after ID 3 is hidden, moving a target must
        // leave the hand where it is.
        tutorial.ShowTutorial(speed, Vector3.zero, 3, TutorialHandType.Tap);
        tutorial.ShowTutorial(Host.FindAll("Lane1/Reward").First().transform, Vector3.zero, 3, TutorialHandType.Tap);
        tutorial.HideTutorial(TutorialType.Hand, 3);
        var still = hand.position;
        speed.position += Vector3.right;
        host.Wait(0.1f);
        Assert.Equal(still, hand.position);

        tutorial.ShowTutorial(speed, Vector3.zero, 4, TutorialHandType.Tap);
        host.Wait(0.1f);
        Assert.Equal(speed.position, hand.position);
        // Hiding the hand type with no ID stops the ID 4 hint, so the hand stays one unit left of
        // the moved button.
        tutorial.HideTutorial((int)TutorialType.Hand);
        speed.position += Vector3.right;
        host.Wait(0.1f);
        Assert.Equal(speed.position - Vector3.right, hand.position);
    }

    [Fact]
    public void AdButtonsFollowVideoAvailability()
    {
        // Five progress points fill level 1, so LevelUp opens its window with an ad button.
        var host = Play.Game(("CurrentProgress", "5"));
        host.Tap("LevelUp");
        var ad = Host.Find<Button>("LevelUp/Ad");
        Assert.True(ad.interactable);

        // When a video is reported as shown, none is available: the ad buttons are disabled and a
        // tap pays nothing.
        new AdsController.RewardedVideoListener().onRewardedVideoShown();
        host.Wait(0.1f);
        Assert.False(ad.interactable);
        Assert.False(Host.Find<Button>("HUD/Boost").interactable);
        host.Tap("LevelUp/Ad");
        host.Wait(2);
        Assert.Equal(0, Play.Coins);

        // A loaded video enables them again, and the ad level-up then pays 15 coins.
        new AdsController.RewardedVideoListener().onRewardedVideoLoaded(false);
        host.Wait(0.1f);
        Assert.True(ad.interactable);
        Assert.True(Host.Find<Button>("HUD/Boost").interactable);
        host.Tap("LevelUp/Ad");
        host.Wait(2);
        Assert.Equal(15, Play.Coins);

        // A reload leaves no button of the old scene listening.
        host.Key(KeyCode.R);
        host.Wait(0.1f);
        Assert.Null(JalsaZo.Ads.xAds.RewardedVideoStatus.Loaded);
    }

    // The HUD leaves room for the notch, windows shrink on a tablet, and the camera shows 10 units across.
    [Theory]
    [InlineData(1080, 1920, 0, 1, 8.889f)]
    [InlineData(1125, 2436, -90, 1, 10.827f)]
    [InlineData(1536, 2048, 0, 0.8f, 6.667f)]
    public void ScreenAdaptsToThePhonesShape(int width, int height, float hudTop, float windowsScale, float cameraSize)
    {
        // The camera keeps 10 units across: 1920 / 1080 × 5 = 8.889, 2436 / 1125 × 5 = 10.827 and
        // 2048 / 1536 × 5 = 6.667; the tall screen lowers the HUD by 90, and the tablet scales
        // windows to 0.8.
        Play.StartOn(width, height);
        Assert.Equal(hudTop, Host.Find<RectTransform>("HUD").offsetMax.y);
        Assert.Equal(windowsScale, Host.FindAll("Windows").Single().transform.localScale.x, 3);
        Assert.Equal(cameraSize, Camera.main.orthographicSize, 2);
    }
}
