/*
 * Works the booster shop and the lucky wheel on a freshly built scene only through messages sent
 * by object name and counted frames, then reads coins, boost values and UI text back. A new game
 * holds 100 coins, which the shop prices and the wheel payout are checked against.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using ObraNor;

/// <summary>
/// The booster screen and the lucky wheel.
/// </summary>
public class MenuTests
{
    [Fact]
    public void BoosterScreenEquipsRefusesAndEmptiesSlots()
    {
        Scene.Build();
        Scene.Send("UIManager", "ShowScreen", ((int)Screens.Boosters).ToString());
        Scene.Run(1);
        var shop = Host.Find<BoosterManager>("Boosters");
        Assert.Equal("50", shop.GetComponentsInChildren<UIBoosterItem>()[0].txtPrice.text);
        var slots = shop.GetComponentsInChildren<UIEquippedBooster>();
        Assert.Equal("Empty", slots[0].imgBooster.sprite.name);

        Scene.Send("Boosters", "OnClickEquip", "1");
        // Booster 1 costs the 50 shown on the first item, leaving 100 - 50 = 50, and raises
        // NitroBoost's value from 5 to 10.
        Assert.Equal(50, Host.Game.Coins);
        Assert.Equal("NitroBoost", slots[0].imgBooster.sprite.name);
        Assert.Equal(10, GameManager.GetBoostValue(BoosterType.NitroBoost));
        Scene.Run(45);
        // After 45 frames the coin animation has landed on the slot that took the booster.
        Assert.Equal(slots[0].transform.localPosition, shop.coinAnim.GetComponentsInChildren<UICoinObj>(true)[0].transform.localPosition);

        Scene.Send("Boosters", "OnClickEquip", "1");
        Assert.Equal("The Selected Booster is Already Equipped", shop.descText.text);
        Scene.Send("Boosters", "OnClickEquip", "4");
        Assert.Equal("You don't have enough coins to equip this booster", shop.descText.text);
        Host.Game.Coins = 500;
        Scene.Send("Boosters", "OnClickEquip", "2");
        Scene.Send("Boosters", "OnClickEquip", "3");
        Scene.Send("Boosters", "OnClickEquip", "4");
        Assert.Equal("Can't equip more than 3 boosters per game", shop.descText.text);
        // From 500, boosters 2 and 3 cost 70 together and the refused attempts charge nothing: 500
        // - 70 = 430.
        Assert.Equal(430, Host.Game.Coins);

        // Clicking a filled slot empties it and takes Nitro's value back to 5, while Magnet stays
        // at 16.
        Scene.Send("Slot0", "OnClick");
        Assert.False(slots[0].Filled);
        Assert.Equal("Empty", slots[0].imgBooster.sprite.name);
        Assert.Equal(5, GameManager.GetBoostValue(BoosterType.NitroBoost));
        Assert.Equal(16, GameManager.GetBoostValue(BoosterType.Magnet));
    }

    [Fact]
    public void EquippedNitroLastsLongerInTheNextRun()
    {
        Scene.Build();
        Scene.Send("UIManager", "ShowScreen", ((int)Screens.Boosters).ToString());
        Scene.Run(1);
        Scene.Send("Boosters", "OnClickEquip", "1");
        Scene.Send("UIManager", "StartGame", "true");
        Scene.Run(180);
        Host.ClearTrack();
        var car = GameManager.currCar;
        car.EquipNitro();
        // 300 frames in, the equipped nitro is still on, longer than the plain nitro that RunTests
        // sees end within 260 frames; by 510 it has ended.
        Scene.Run(300);
        Assert.True(car.NitroActive);
        Scene.Run(210);
        Assert.False(car.NitroActive);
    }

    [Fact]
    public void LuckyWheelSpinsToAPrizeAndPaysIt()
    {
        Scene.Build();
        Scene.Send("UIManager", "ShowScreen", ((int)Screens.LuckyWheel).ToString());
        Scene.Run(1);
        var wheel = LuckyWheel.Instance;
        Assert.False(wheel.endDialog.activeSelf);
        Scene.Send("Intro", "AnimDone4SpinWheel");
        Scene.Run(160);
        Assert.True(wheel.endDialog.activeSelf);
        int prize = int.Parse(wheel.txtPrize.text);
        // The 45-degree sectors are counted back from 360. A z angle of 90 gives (360 - 90) / 45 =
        // 6, while 0 gives 8, which the prize count wraps.
        int sector = Mathf.RoundToInt((360 - wheel.wheel.localRotation.eulerAngles.z) / 45) % wheel.prizes.Length;
        Assert.Equal(wheel.prizes[sector], prize);
        Scene.Send("EndDialog", "AnimDone4SpinWheelEndDialog");
        Scene.Run(50);
        Assert.Equal(100 + prize, Host.Game.Coins);
        Assert.True(UIManager.Instance.screens[(int)Screens.MainMenu].activeSelf);
    }
}
