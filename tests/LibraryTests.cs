/*
 * Tests the library helpers one at a time: random picks, the settings toggle, shop buying and
 * selection, the off-screen indicator, finger input and vibration. The settings and shop tests
 * clear PlayerPrefs and build their objects directly. The indicator and finger tests start
 * Play.Game first, and the finger test reads input through a probe behaviour that records values
 * on each Update.
 */
using System.Collections.Generic;
using JalsaZo.Device;
using JalsaZo.Input;
using JalsaZo.Interface;
using JalsaZo.Modules.Settings;
using JalsaZo.Modules.Shop;
using JalsaZo.Numbers;
using UnityEngine;
using Xunit;

public class LibraryTests
{
    /// <summary>
    /// Added to a live game, so the player calls its Update every frame. It records the horizontal
    /// finger speed each frame, and the finger's world position on frames that have a touch.
    /// </summary>
    class FingerProbe : MonoBehaviour
    {
        public List<float> Speeds = new List<float>();
        public Vector3 World;

        void Update()
        {
            Speeds.Add(xInput.Finger.HorizonalMoveSpeed());
            if (Input.touchCount > 0) World = xInput.Finger.WorldPosition;
        }
    }

    [Fact]
    public void RandomKeepsToChanceItemsAndTheException()
    {
        var seen = new HashSet<int>();
        for (int i = 0; i < 200; i++)
        {
            Assert.False(xRandom.Chance(0f));
            Assert.True(xRandom.Chance(100f));
            // Range's upper bound is exclusive and its third argument is excluded, so Range(0, 2,
            // 0) can only give 1 and Range(0, 3, 1) picks only from 0 and 2.
            Assert.Equal(1, xRandom.Range(0, 2, 0));
            Assert.NotEqual(1, xRandom.Range(0, 3, 1));
            seen.Add(new[] { 4, 5 }.RandomItem());
        }
        Assert.Equal(new HashSet<int> { 4, 5 }, seen);
    }

    [Fact]
    public void SettingsChangeFlipsTheSettingRedrawsAndCallsBack()
    {
        PlayerPrefs.DeleteAll();
        GameObject on = new GameObject("On"), off = new GameObject("Off");
        int calls = 0;
        var vibro = new Settings.SettingsButtonPreset { ActiveButton = new GameObject(), InactiveButton = new GameObject() };
        // After DeleteAll sounds start on, so their active button shows; the vibro preset only
        // fills the second slot.
        Settings.Lauch(new Settings.SettingsButtonPreset { ActiveButton = on, InactiveButton = off }, vibro, () => calls++);
        Assert.True(on.activeSelf);
        Assert.False(off.activeSelf);

        Settings.Change(Settings.SettingsButtonType.Sounds);
        Assert.False(Settings.SoundsOn);
        Assert.True(Settings.VibroOn);
        Assert.Equal(1, calls);
        Assert.False(on.activeSelf);
        Assert.True(off.activeSelf);
    }

    [Fact]
    public void ShopItemIsBoughtAndSelectedOnlyWithEnoughMoney()
    {
        PlayerPrefs.DeleteAll();
        var shop = new ShopControllerCore(new IShopItem[0]);
        var item = new ShopItemCore(2, 3, 100);
        int bought = 0, money = 99;
        item.OnItemBuy = (category, id) => bought++;
        // 99 is one short of the price of 100, so neither Buy nor Select changes the money, the
        // purchase state or the selection.
        item.Buy(ref money);
        item.Select();
        Assert.Equal(99, money);
        Assert.False(item.Buyed);
        Assert.Equal(0, bought);
        Assert.Equal(0, shop.GetSelectedItem(2));

        money = 150;
        item.Buy(ref money);
        Assert.Equal(50, money);
        Assert.True(item.Buyed);
        Assert.Equal(1, bought);
        Assert.Equal(3, shop.GetSelectedItem(2));

        // Item 0 of the same category is selected without being bought, which moves the selection
        // back to 0.
        new ShopItemCore(2, 0, 500).Select();
        Assert.Equal(0, shop.GetSelectedItem(2));
    }

    [Fact]
    public void IndicatorFollowsItsTargetInsideTheEdges()
    {
        Play.Game();
        var target = new GameObject("Target");
        var box = new GameObject("Box").AddComponent<RectTransform>();
        box.offsetMin = new Vector2(20, 30);
        var offIcon = Host.Find<SpriteRenderer>("Crate").sprite;
        var indicator = new Indicator.IndicatorCore(target, null, offIcon, box).UpdateIndicator();
        var icon = indicator.MyRectTransform.transform;
        // A target at the origin gives the screen centre, half of 1080 by 1920, and no sprite.
        Assert.Equal(new Vector2(540, 960), (Vector2)icon.position);
        Assert.Null(indicator.MyImage.sprite);

        target.transform.position = new Vector3(100, 0);
        indicator.UpdateIndicator();
        // A target far to the right is clamped 75 px inside the right edge and drawn with the
        // off-screen icon turned to -180.
        Assert.Equal(new Vector2(1080 - 75, 960), (Vector2)icon.position);
        Assert.Same(offIcon, indicator.MyImage.sprite);
        Assert.Equal(-180, icon.eulerAngles.z, 3);

        target.transform.position = new Vector3(-100, -100);
        indicator.UpdateIndicator();
        // The left and bottom clamps add the box's offsetMin to the 75 px margin: 20 + 75 = 95 and
        // 30 + 75 = 105.
        Assert.Equal(new Vector2(95, 105), (Vector2)icon.position);
    }

    [Fact]
    public void FingerReportsTheSwipesMoveAndPlace()
    {
        var host = Play.Game();
        var probe = new GameObject("Probe").AddComponent<FingerProbe>();
        host.Wait(0.1f);
        host.Swipe(1, 600);
        // One frame of the swipe reads 40, and the last recorded frame reads 0.
        Assert.Contains(40f, probe.Speeds);
        Assert.Equal(0f, probe.Speeds[probe.Speeds.Count - 1]);
        // The throw zone sits at (-3, 7.2); the screen shows 108 px a unit.
        Assert.Equal(-3 + 600 / 108f, probe.World.x, 2);
        Assert.Equal(7.2f, probe.World.y, 2);
    }

    [Fact]
    public void VibrationCallsThePhoneOnlyWhenOn()
    {
        xVibration.VibroOn = false;
        Assert.Equal("", Play.Output(() => { xVibration.Vibrate(); xVibration.Vibrate(xVibration.VibroType.Heavy); }));

        xVibration.VibroOn = true;
        string log = Play.Output(() => { xVibration.Vibrate(); xVibration.Vibrate(xVibration.VibroType.Medium); });
        Assert.Contains("[phone] vibrate", log);
        // With vibration on, both the generic phone call and an Android vibrate(45) call appear in
        // the log.
        Assert.Contains("[android] com.unity3d.player.UnityPlayer.currentActivity.getSystemService(vibrator).vibrate(45)", log);
    }
}
