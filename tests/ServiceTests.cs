/*
 * Checks the leaderboard, invites, ads and exit, the weapon, the spark and the scenery on a built
 * scene. Most checks send messages by object name, then read UI state or console output. The
 * leaderboard and invite lists stay empty until the InitNLogin message has been sent.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using ObraNor;

/// <summary>
/// Leaderboard and invites, ads and exit, weapon, spark and scenery.
/// </summary>
public class ServiceTests
{
    static FBPlayFabManager Services => Host.Find<FBPlayFabManager>("FBPlayFab");

    [Fact]
    public void LeaderboardRanksTheRunsScoreAmongTheOthers()
    {
        Scene.Build();
        var rows = Services.leaderParent.GetComponentsInChildren<LeaderItem>(true);
        Scene.Send("FBPlayFab", "ShowLeaderboard");
        Assert.All(rows, r => Assert.False(r.gameObject.activeSelf));
        Scene.Send("FBPlayFab", "InitNLogin");
        Scene.Send("UIManager", "StartGame", "true");
        Scene.Run(180);
        Host.DriveTo(250);
        // The run's score is its distance cut to a whole number. It ranks third among the other
        // entries of 500, 300 and 120, and the fifth row stays hidden.
        int score = (int)Host.Game.Distance;
        Host.Game.GameOver();
        Scene.Send("UIManager", "ShowScreen", ((int)Screens.Leaderboard).ToString());
        Scene.Send("FBPlayFab", "ShowLeaderboard");
        Assert.Equal(new[] { "1 Lee 500", "2 Sam 300", "3 Alex " + score, "4 Max 120" },
            rows.Take(4).Select(r => r.txtRank.text + " " + r.txtName.text + " " + r.txtScore.text));
        Assert.False(rows[4].gameObject.activeSelf || Services.loaderLeaderboard.activeSelf);
        // Each shown row gets a picture other than the placeholder.
        Assert.All(rows.Take(4), r => Assert.NotEqual(Services.dummyPic, r.imgPic.sprite));
    }

    [Fact]
    public void InviteListsFriendsAndSelectAllTogglesThem()
    {
        Scene.Build();
        Scene.Send("FBPlayFab", "ShowInvite");
        Assert.Empty(Services.inviteParent.GetComponentsInChildren<InviteItem>(true));
        Scene.Send("FBPlayFab", "InitNLogin");
        Scene.Send("UIManager", "ShowScreen", ((int)Screens.Invite).ToString());
        Scene.Send("FBPlayFab", "ShowInvite");
        var items = Services.inviteParent.GetComponentsInChildren<InviteItem>();
        Assert.Equal(new[] { "Sam", "Kim" }, items.Select(i => i.txtName.text));
        Assert.False(Services.loaderInvite.activeSelf);
        // The first select-all checks every friend and the button itself, and the second unchecks
        // them all.
        Scene.Send("FBPlayFab", "TglSelectAllClickHandler");
        Assert.All(items, i => Assert.Equal("Checked", i.imgToggle.sprite.name));
        Assert.Equal("Checked", Services.btnSlctAll.image.sprite.name);
        Scene.Send("FBPlayFab", "TglSelectAllClickHandler");
        Assert.All(items, i => Assert.Equal(ToggleState.Unchecked, i.state));
    }

    [Fact]
    public void EscapeExitsAndBackToTheMenuShowsAnAd()
    {
        // Building the scene shows no ad. Ads and exit print as "[activity]" lines, which Host.Out
        // captures.
        Assert.DoesNotContain("showADS", Host.Out(() => Scene.Build()));
        Assert.Contains("[activity] exitGame(0)", Host.Out(() => Scene.Press(KeyCode.Escape)));
        string shown = Host.Out(() =>
        {
            Scene.Send("UIManager", "ShowScreen", ((int)Screens.Boosters).ToString());
            Scene.Send("UIManager", "ShowScreen", ((int)Screens.MainMenu).ToString());
        });
        Assert.Contains("[activity] showADS(YOUR_AD_UNIT_ID)", shown);
        Assert.Contains("[activity] showVideoADS(game, done, 1)", Host.Out(() => ADS.Instance.showVideoADS("game", "done", "1")));
    }

    /// <summary>
    /// Stands in for a zombie: its private DecreaseHealth is reached only by name, and hits counts
    /// the calls.
    /// </summary>
    class Zombie : MonoBehaviour
    {
        public int hits;
        void DecreaseHealth() { hits++; }
    }

    [Fact]
    public void ShootSpawnsEffectsAtItsRateAndHurtsZombies()
    {
        var car = Host.StartRun();
        Host.ClearTrack();
        var firePoint = car.weapon.transform.Find("Fire Point");
        var zombie = new GameObject("Zombie 1").AddComponent<Zombie>();
        // The zombie sits on the zombie layer, 10 units tall and 3 units ahead of the fire point,
        // so the shot finds it.
        zombie.gameObject.layer = Scene.ZombieLayer;
        zombie.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1, 10);
        zombie.transform.position = firePoint.position + new Vector3(3, 0, 0);
        Scene.Send("Weapon", "Shoot");
        Scene.Send("Weapon", "Shoot");
        // Two shots in the same frame both hurt, but only one trail is made, since effects follow
        // the weapon's rate.
        Assert.Equal(2, zombie.hits);
        Assert.Single(Object.FindObjectsOfType<MoveTrail>());
        Assert.Equal(firePoint, GameObject.Find("MuzzleFlash(Clone)").transform.parent);
        // The muzzle flash is gone within 44 frames, while the trail lasts until some point
        // between 44 and 47.
        Scene.Run(44);
        Assert.Single(Object.FindObjectsOfType<MoveTrail>());
        Assert.Null(GameObject.Find("MuzzleFlash(Clone)"));
        Scene.Run(3);
        Assert.Empty(Object.FindObjectsOfType<MoveTrail>());

        // The ray follows the gun's aim: turned up, it hits what is above.
        car.weapon.transform.rotation = Quaternion.Euler(0, 0, 90);
        // The box shrinks to 1 by 1, so a ray still going sideways would miss it.
        zombie.transform.position = firePoint.position + new Vector3(0, 3, 0);
        zombie.GetComponent<BoxCollider2D>().size = Vector2.one;
        Scene.Send("Weapon", "Shoot");
        Assert.Equal(3, zombie.hits);
    }

    [Fact]
    public void SparkDrawsAFlickeringBoltThenClearsIt()
    {
        var car = Host.StartRun();
        car.SparkActive = true;
        Scene.Run(1);
        var line = car.spark.GetComponent<LineRenderer>();
        Scene.Send("Spark", "StartShock", "Bird");
        Assert.Equal(65, line.positionCount);
        // Index 32 is the middle of 65 points, numbered 0 to 64.
        Vector3 middle = line.GetPosition(32);
        Scene.Run(5);
        Assert.Equal(65, line.positionCount);
        Assert.NotEqual(middle, line.GetPosition(32));
        Scene.Run(12);
        Assert.Equal(0, line.positionCount);

        // More than 8 generations draws 8.
        car.spark.Generations = 9;
        Scene.Send("Spark", "StartShock", "Bird");
        // 257 = 2^8 + 1, matching the 65 = 2^6 + 1 above.
        Assert.Equal(257, line.positionCount);
    }

    [Fact]
    public void SceneryAndHelpersDoWhatTheySay()
    {
        Scene.Build();
        var bird = Host.Find<Bird>("Birds");
        Scene.Run(19);
        Assert.True(bird.isRight);
        Assert.Equal(1, bird.bird.localScale.x);
        Scene.Run(36);
        Assert.False(bird.isRight);
        Assert.Equal(-1, bird.bird.localScale.x);

        var car = Host.StartRun(1);
        var flame = car.boostObj.GetComponent<Renderer>();
        Assert.Equal("Foreground", flame.sortingLayerName);
        Assert.Equal(8, flame.sortingOrder);
        UIManager.Instance.ShowFlipText(true);
        // Each animation-end message hides its own object: the flip text, the countdown and the
        // first blood splash.
        Scene.Send("FlipText", "OnAnimEnd");
        Assert.False(UIManager.Instance.txtFlip.gameObject.activeSelf);
        Scene.Send("Countdown", "DisableObject");
        Assert.False(UIManager.Instance.countdown.activeSelf);
        Scene.Send("Blood", "Hide");
        Assert.False(Host.Game.cam.bloodObj[0].gameObject.activeSelf);
    }
}
