/*
 * Plays a run from the main menu to game over, one behavior per test. Each test drives the scene
 * with messages, key presses, swipes and counted frames, then reads car, camera and UI state.
 * Frame counts stand in for time, so pairs of assertions bracket when a timer or move ends.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// A run from the main menu to game over.
/// </summary>
public class RunTests
{
    [Fact]
    public void PlayStartsTheRunAfterTheCountdown()
    {
        // No frames run after Play, so the countdown is still up and the run has not begun.
        var car = Host.StartRun(0);
        Host.ClearTrack();
        Assert.True(UIManager.Instance.countdown.activeSelf);
        Assert.Contains("[sound] Go", Host.Out(() => Scene.Send("Countdown", "GoDone")));
        // The run starts between 148 and 158 frames after Go, and the mini nitro sets the speed to
        // velNitro.
        Scene.Run(148);
        Assert.False(car.gameStarted);
        Scene.Run(10);
        Assert.True(car.gameStarted && car.NitroActive);
        Assert.Equal(CarController.velNitro, car.rb.velocity.x);
        // The mini nitro lasts 2 s, and fuel waits for it.
        Scene.Run(80);
        Assert.True(car.NitroActive);
        Scene.Run(20);
        Assert.False(car.NitroActive);
        float fuel = Host.Game.fuelTime.bar.fillAmount;
        Scene.Run(50);
        Assert.True(Host.Game.fuelTime.bar.fillAmount < fuel && Host.Game.fuelTime.bar.fillAmount > 0.9f);
    }

    [Fact]
    public void CarDrivesAndTheCameraFollowsAndZoomsOutInTheAir()
    {
        var car = Host.StartRun(100);
        Host.ClearTrack();
        Scene.Run(160);
        var cam = Host.Game.cam.transform;
        // 260 frames after Play, the start nitro is over and the car holds the plain speed vel.
        Assert.Equal(CarController.vel, car.rb.velocity.x);
        Assert.Equal(string.Format("{0} m", (float)Math.Round(car.transform.position.x, 2)), Host.Game.txtDistance.text);
        // While grounded, the camera sits 7 units ahead of the car at z -15. It pulls back past
        // -18 within 30 frames of a jump.
        Assert.Equal(7, cam.position.x - car.transform.position.x, 2);
        Assert.Equal(-15, cam.position.z, 2);
        Scene.Press(KeyCode.W);
        Scene.Run(30);
        Assert.True(cam.position.z < -18);

        Scene.Run(60);
        // In the circular stunt the body's speed stays at zero and the back wheel's motor drives
        // instead, at -velNitro * 100.
        car.SetCircularStunt(true);
        car.rb.velocity = Vector2.zero;
        Scene.Run(5);
        Assert.Equal(0, car.rb.velocity.x);
        Assert.Equal(-CarController.velNitro * 100, car.backWheel.motor.motorSpeed);
    }

    [Fact]
    public void KeysAndSwipesJumpSlamRotateAndWipe()
    {
        var car = Host.StartRun();
        Host.ClearTrack();
        Scene.Press(KeyCode.W);
        Scene.Run(10);
        Assert.True(car.transform.position.y > 4);
        // The slam is checked before any frame runs, so S sets the downward speed at once.
        Scene.Press(KeyCode.S);
        Assert.True(car.rb.velocity.y < -50);
        Scene.Run(20);
        Assert.True(car.IsGrounded);
        Scene.Press(KeyCode.D);
        // Each D turns the body by -10 and each A by +10, so one of each brings it back to 0.
        Assert.Equal(-10, car.rb.rotation);
        Scene.Press(KeyCode.A);
        Assert.Equal(0, car.rb.rotation, 1);
        Scene.Run(20);

        Scene.Swipe(Vector2.up);
        Scene.Run(10);
        Assert.True(car.transform.position.y > 4);
        Scene.Swipe(Vector2.down);
        Assert.True(car.rb.velocity.y < -50);
        Scene.Run(20);

        // A mouse drag from y 500 to 700, with press and release on separate frames, throws the
        // car up as an upward swipe does.
        Input.mouseDown.Add(0);
        Input.mousePosition = new Vector3(500, 500, 0);
        Scene.Run(1);
        Input.mouseUp.Add(0);
        Input.mousePosition = new Vector3(500, 700, 0);
        Scene.Run(1);
        Assert.True(car.rb.velocity.y > 20);

        Assert.Equal(2, Host.Game.cam.bloodObj.Length);
        Scene.Swipe(Vector2.right);
        Assert.All(Host.Game.cam.bloodObj, b => Assert.False(b.gameObject.activeSelf));
    }

    [Fact]
    public void TiltTurnsTheCarOnlyWithTiltControlOn()
    {
        var car = Host.StartRun();
        Host.ClearTrack();
        Host.Game.TitlControl = false;
        // With tilt control off, 20 frames at an x acceleration of 0.5 leave the body level. With
        // it on, the same tilt turns it negative.
        Input.acceleration = new Vector3(0.5f, 0, 0);
        Scene.Run(20);
        Assert.Equal(0, car.rb.rotation);
        Host.Game.TitlControl = true;
        Scene.Run(20);
        Assert.True(car.rb.rotation < 0);
        // Input is static, so the tilt is put back for the tests that follow in the same world.
        Input.acceleration = Vector3.zero;
    }

    [Fact]
    public void FlipHighUpShowsFlipTextAndLandingGrade()
    {
        var car = Host.StartRun();
        Host.ClearTrack();
        Scene.Press(KeyCode.W);
        Scene.Run(10);
        // 36 presses at -10 each make -360, one full backward turn in the air, which names the
        // flip.
        for (int i = 0; i < 36; i++)
        {
            Scene.Press(KeyCode.D);
        }
        Assert.Equal("Back Flip", UIManager.Instance.txtFlip.text);
        Assert.True(car.coinAnim.activeSelf && car.alreadyFlipped);
        Assert.True(Host.Game.airTimer.gameObject.activeSelf);
        Assert.StartsWith("空中时间 00:", Host.Game.airTimer.textTimer.text);
        Scene.Send("FlipCoins", "ResetFlip");
        Assert.False(car.coinAnim.activeSelf || car.alreadyFlipped);
        // Within 60 frames the car lands, which hides the air timer and shows a landing grade.
        Scene.Run(60);
        Assert.True(car.IsGrounded);
        Assert.False(Host.Game.airTimer.gameObject.activeSelf);
        Assert.True(UIManager.Instance.txtLanding.gameObject.activeSelf);
    }

    [Fact]
    public void LandingGradeFollowsHowLevelTheCarIs()
    {
        Scene.Build();
        UIManager.Instance.ShowLandingText(370);
        Assert.Equal("Perfect Landing", UIManager.Instance.txtLanding.text);
        UIManager.Instance.ShowLandingText(330);
        Assert.Equal("Good Landing", UIManager.Instance.txtLanding.text);
        UIManager.Instance.ShowLandingText(180);
        Assert.Equal("Bad Landing", UIManager.Instance.txtLanding.text);
    }

    [Fact]
    public void PickupsTakeEffectHideAndComeBackWithTheirPiece()
    {
        var car = Host.StartRun(150);
        // Driving to x 140 after a 150-frame start runs over one pickup of each kind on the first
        // piece, and each announces itself by its sound.
        string sounds = Host.Out(() => Host.DriveTo(140));
        foreach (var clip in new[] { "CoinPickup", "NitroPickup", "FuelPickup", "MagnetPickup", "SparkPickup" })
        {
            Assert.Contains("[sound] " + clip, sounds);
        }
        Assert.Equal(1, Host.Game.CoinsCollected);
        Assert.True(car.NitroActive && car.MagnetActive && car.SparkActive && car.spark.gameObject.activeSelf);
        var piece = SpawnManager.Instance.envs[0];
        var pickups = piece.GetComponentsInChildren<BoostPickup>();
        // Taken pickups stay active but lose their renderer and collider until SetData places the
        // piece again, here at x 600.
        Assert.All(pickups, p => Assert.False(p.spriteRend.enabled || p.col.enabled));
        piece.SetData(SpawnManager.Instance.terrainData[0], new Vector2(600, 0));
        Assert.All(pickups, p => Assert.True(p.spriteRend.enabled && p.col.enabled));
    }

    [Fact]
    public void MagnetPullsCoinsWithinSevenOnly()
    {
        var car = Host.StartRun();
        car.MagnetActive = true;
        var coins = SpawnManager.Instance.envs[1].GetComponentsInChildren<BoostPickup>()[0].transform;
        // The car stands 6 units short of the coin, inside the magnet's reach of 7, so one frame
        // moves the coin toward it. With the magnet off, the coin stays put.
        car.transform.position = coins.position - new Vector3(6, 0, 0);
        car.rb.velocity = Vector2.zero;
        Vector3 before = coins.position;
        Scene.Run(1);
        Assert.True(coins.position.x < before.x);
        car.MagnetActive = false;
        before = coins.position;
        Scene.Run(1);
        Assert.Equal(before, coins.position);
    }

    [Fact]
    public void BoostTimersCountDownPauseFuelAndWarnOfLowFuel()
    {
        var car = Host.StartRun();
        Host.ClearTrack();
        var game = Host.Game;
        car.EquipNitro();
        float fuel = game.fuelTime.bar.fillAmount;
        // While the nitro runs, the fuel bar holds still. After 100 frames the nitro bar reads
        // 0.6, compared to one decimal.
        Scene.Run(100);
        Assert.Equal(fuel, game.fuelTime.bar.fillAmount);
        Assert.Equal(0.6f, game.nitroTimer.bar.fillAmount, 1);
        Scene.Run(160);
        Assert.False(car.NitroActive);
        Assert.True(game.fuelTime.bar.fillAmount < fuel);

        // RunTimer(5) on the fuel timer shows the low-fuel warning on the next frame, and a nitro
        // hides it again.
        game.fuelTime.RunTimer(5);
        Scene.Run(1);
        Assert.True(UIManager.Instance.lowFuel.activeSelf);
        car.EquipNitro();
        Assert.False(UIManager.Instance.lowFuel.activeSelf);
        car.MagnetActive = true;
        Scene.Run(410);
        Assert.False(car.MagnetActive);
    }

    [Fact]
    public void BombWarnsAheadThenBlastsOnceAndResetsOnReuse()
    {
        var car = Host.StartRun();
        Host.DriveTo(110);
        // The warning appears only as the car nears the bomb, between x 110 and 130.
        Assert.False(UIManager.Instance.warnings[0].activeSelf);
        Host.DriveTo(130);
        Assert.True(UIManager.Instance.warnings[0].activeSelf);
        var bomb = SpawnManager.Instance.envs[0].GetComponentsInChildren<Bomb>()[0];
        string sounds = Host.Out(() => Host.DriveTo(171));
        // Splitting on the sound name gives 2 parts only when it was printed exactly once, so the
        // bomb blasts a single time as the car passes.
        Assert.Equal(2, sounds.Split("[sound] BumpBoost").Length);
        Assert.False(bomb.mCollider.enabled);
        Assert.Equal("b", bomb.GetComponent<Animator>().trigger);
        Assert.True(car.rb.velocity.y > 20);
        Scene.Send("Bomb", "BlastDone");
        Assert.False(bomb.spRend.enabled);
        bomb.GetComponentInParent<Env>().SetData(SpawnManager.Instance.terrainData[0], new Vector2(600, 0));
        Assert.True(bomb.mCollider.enabled && bomb.spRend.enabled);
        Assert.Equal("Idle", bomb.GetComponent<Animator>().state);
    }

    [Fact]
    public void TerrainSpawnsTheNextPieceMovesTheSkyAndDespawnsTheOldest()
    {
        Host.StartRun();
        var envs = SpawnManager.Instance.envs;
        Assert.False(envs[2].gameObject.activeSelf);
        Host.DriveTo(101);
        Assert.True(envs[2].gameObject.activeSelf);
        // Passing x 101 activates the third piece at x 400 with sprite Bg2 and sets EnvIndex to 2.
        Assert.Equal(new Vector3(400, 0, 0), envs[2].transform.position);
        Assert.Equal("Bg2", envs[2].bgSpRend.sprite.name);
        Assert.Equal(2, SpawnManager.Instance.EnvIndex);
        Scene.Run(260);
        Assert.Equal(2f, Host.Game.cam.bg.localPosition.y);
        Host.DriveTo(203);
        Assert.False(envs[0].gameObject.activeSelf);
    }

    [Fact]
    public void FuelOutEndsTheRunAndBanksItsCoins()
    {
        var car = Host.StartRun();
        Host.DriveTo(40);
        Assert.Equal(1, Host.Game.CoinsCollected);
        Host.Game.fuelTime.RunTimer(0.1f);
        // RunTimer(0.1f) runs out within 10 frames, so the run ends and its 1 coin is banked: 100
        // + 1 = 101.
        Scene.Run(10);
        Assert.False(car.gameObject.activeSelf);
        Assert.Equal(101, Host.Game.Coins);
        var blast = GameObject.Find("DestroyAnim(Clone)");
        Assert.Equal(car.transform.position, blast.transform.position);
        Scene.Send("DestroyAnim(Clone)", "FinishDestroyAnim");
        // One frame after the explosion's animation ends, the menu is back and both the car and
        // the explosion are destroyed, which Unity's == null reports.
        Scene.Run(1);
        Assert.True(UIManager.Instance.screens[(int)Screens.MainMenu].activeSelf);
        Assert.True(GameManager.currCar == null && blast == null);
    }

    [Fact]
    public void TutorialContinuesTheRunWithTheCarResetUpright()
    {
        var car = Host.StartRun();
        // With the tutorial on, game over still plays the explosion. Its end brings the same car
        // back 5 units higher and level, and the run starts again within 160 frames.
        Host.Game.tutEnabled = true;
        car.RotateVehicleFront(true);
        Host.Game.GameOver();
        float y = car.transform.position.y;
        Scene.Send("DestroyAnim(Clone)", "FinishDestroyAnim");
        Assert.True(car.gameObject.activeSelf);
        Assert.Equal(y + 5, car.transform.position.y);
        Assert.Equal(0, car.rb.rotation);
        Scene.Run(160);
        Assert.True(car.gameStarted);
    }
}
