using System.IO;
using System.Linq;
using App.Src.Component;
using App.Src.Views.Game;
using App.Src.Views.UI;
using Kit.View;
using Script.App.Src.System;
using UnityEngine;
using Xunit;

/// <summary>The game's features, each started as the example starts it.</summary>
public class GamePlayTest : GameTest
{
    private const string Pad = "DriverScene/pad/";
    private const string CarUp = "DriverScene/game/Car/CarUp";

    /// <summary>
    /// Looked up on each use, so after Host.NewScene and Launch it gives the new scene's view
    /// rather than the old one.
    /// </summary>
    private static DriverScene Scene => ViewManager.Instance.GetView<DriverScene>();

    /// <summary>
    /// The z Euler angle of the whole car; the steering test only compares such values taken while
    /// the car turns one way.
    /// </summary>
    private static float CarRotation => Host.Find("DriverScene/game/Car").transform.rotation.eulerAngles.z;

    /// <summary>
    /// Driving the car's upper part into the left edge mesh of the first road piece ends the run;
    /// 0.7 s is enough for the result screen, which is still absent at 0.5 s and present by 0.7 s
    /// in the crash test.
    /// </summary>
    private static void Crash()
    {
        Assert.True(Host.Touch(CarUp, "Roads/Road Piece/Left Mesh"));
        Host.Wait(0.7f);
    }

    /// <summary>
    /// Written before Launch so the game reads it as saved progress; ownCars of "null" leaves the
    /// owned list unset, while "[3]" makes car 3 owned.
    /// </summary>
    private static void SaveUser(long coins, string ownCars = "null") =>
        PlayerPrefs.SetString("pref_user_info", "{\"BestMileage\":0,\"Coins\":" + coins + ",\"OwnCars\":" + ownCars + "}");

    [Fact]
    public void LaunchShowsTheTitleOverThePausedRoad()
    {
        Launch();
        var scene = Show();
        foreach (var button in new[] { "StartBtn", "SoundBtn", "ShareBtn", "LeaderboardBtn", "NoAdsBtn" })
        {
            Assert.Contains("  " + button + " ", Show("StartUI"));
        }
        Assert.Contains("Image SoundOn", Show("StartUI/Btns/SoundBtn"));
        // The car sits at its start point, and it is still there a second later, so nothing moves
        // before Start is tapped.
        Assert.Contains("Car (0.00, -5.00, -0.10)", scene);
        Assert.Contains("Road Piece", Show("Roads"));
        Host.Wait(1);
        Assert.Contains("Car (0.00, -5.00, -0.10)", Show("DriverScene/game"));
    }

    [Fact]
    public void StartShowsTheGuideOnTheFirstLaunchOnlyThenRuns()
    {
        Launch();
        Tap("StartUI/StartBtn");
        // The title animates out first and is gone after 1.1 s; on the first launch the guide then
        // appears and the car stays stopped.
        Assert.Contains("Animator show=false", Show("StartUI"));
        Host.Wait(1.1f);
        Assert.Null(Host.Find("StartUI"));
        Assert.Contains("KnowBtn", Show("GuideUI"));
        Assert.Equal(CarStatue.Stop, Scene.Monitor.CarStatus.Value);
        Host.Wait(0.6f);
        Assert.Contains("BottomPad (0.00, 0.00, 0.00) anchored (0.00, 0.00)", Show(Pad + "BottomPad"));

        // The result is dropped so that the next Log call holds only what the tap below produced.
        Log();
        Tap("GuideUI/Dialog/KnowBtn");
        Assert.Equal(CarStatue.PreStart, Scene.Monitor.CarStatus.Value);
        Assert.Contains("plays CarStart", Log());
        Host.Wait(0.7f);
        // Text.Describe adds an alpha only below 1, so matching the alpha shows the GO text
        // already fading 0.7 s after the tap.
        Assert.Matches("Go .* scale .*Text \"GO\" alpha", Show(Pad + "Go"));
        Host.Wait(0.4f);
        Assert.Equal(CarStatue.Start, Scene.Monitor.CarStatus.Value);
        Assert.Contains("plays Background (loop)", Log());
        Assert.Contains("Gas", Show("DriverScene/game/Car"));
        Host.Wait(0.5f);
        Assert.True(Host.Find("DriverScene/game/Car").transform.position.y > -5);

        // The guide flag saved by the first run survives into this relaunch, so the same start
        // skips the guide and goes straight to PreStart.
        Host.NewScene();
        Launch();
        Tap("StartUI/StartBtn");
        Host.Wait(1.1f);
        Assert.Null(Host.Find("GuideUI"));
        Assert.Equal(CarStatue.PreStart, Scene.Monitor.CarStatus.Value);
    }

    [Fact]
    public void HeldPadButtonsTurnTheCarFasterTheLonger()
    {
        StartRun();
        Log();
        Assert.True(Host.Press(Pad + "BottomPad/Btns/LeftBtn"));
        Assert.Contains("plays CarTurning (loop)", Log());
        Host.Wait(0.25f);
        var first = CarRotation;
        // Right is pressed while Left is still held, yet the car keeps turning left: the gain over
        // the second 0.25 s must exceed the first angle, so e.g. 10° at first must reach over 20°.
        Assert.True(Host.Press(Pad + "BottomPad/Btns/RightBtn"));
        Host.Wait(0.25f);
        Assert.True(CarRotation - first > first, "left, and faster the longer: " + first + " then " + CarRotation);
        Assert.InRange(Scene.pad.SteeringWheel.rotation.eulerAngles.z, 30, 120);
        Assert.Contains("AudioSource CarTurning playing", Show("AudioManager"));
        Assert.True(Host.Release(Pad + "BottomPad/Btns/RightBtn"));
        // The turning sound keeps playing while one button is still held, and stops only once both
        // are released.
        Assert.Contains("AudioSource CarTurning playing", Show("AudioManager"));
        Assert.True(Host.Release(Pad + "BottomPad/Btns/LeftBtn"));
        Assert.DoesNotContain("CarTurning playing", Show("AudioManager"));
        var released = CarRotation;
        Host.Press(Pad + "BottomPad/Btns/RightBtn");
        Host.Wait(0.25f);
        // With only Right held the angle falls back below the value at release.
        Assert.True(CarRotation < released);
    }

    [Fact]
    public void TheRoadGrowsAheadAndDistanceCountsAfterTheFlag()
    {
        StartRun();
        var firstPiece = Host.Find("Roads/Road Piece");
        Host.Wait(1);
        // Mileage stays 0 before the car passes the flag.
        Assert.Equal("0", Scene.pad.Mileage.text);
        Assert.True(Host.Touch(CarUp, "Roads/RoadFlag(Clone)"));
        Host.Wait(3);
        // The sixth to eighth road pieces, counted in child order, are the ones checked for three
        // coins each and for the shrinking distance between their last two mesh vertices, rounded
        // to two places: 4.33, 4.27, 4.2.
        var bonus = Host.Find("Roads").transform.Cast<Transform>().Where(p => p.name == "Road Piece").Skip(5).Take(3).ToList();
        Assert.Equal(new[] { 3, 3, 3 }, bonus.Select(p => p.Cast<Transform>().Count(c => c.name == "RoadCoin(Clone)")));
        Assert.Equal(new[] { 4.33f, 4.27f, 4.2f }, bonus.Select(p => p.GetComponent<MeshFilter>().mesh.vertices)
            .Select(v => (float)System.Math.Round((v[v.Length - 1] - v[v.Length - 2]).magnitude, 2)));
        Host.Wait(2);
        // UnityEngine.Object's == treats a destroyed object as null, which Assert.Null would not
        // see, so a destroyed piece is checked this way.
        Assert.True(firstPiece == null, "the opening piece is removed 25 behind");
        // Five seconds after the flag, the counted distance lands between 45 and 55.
        Assert.InRange(long.Parse(Scene.pad.Mileage.text), 45, 55);
        Host.Wait(5);
        var roads = Show("Roads");
        Assert.Contains("CarBlock(Clone)", roads);
        Assert.Contains("RoadCoin(Clone)", roads);
        var carY = Host.Find("DriverScene/game/Car").transform.position.y;
        // Every piece's highest vertex lies from 30 below to 40 above the car, so old pieces are
        // removed and new ones are not laid too far ahead.
        Assert.All(Host.Find("Roads").transform.Cast<Transform>().Where(p => p.name == "Road Piece"),
            p => Assert.InRange(p.GetComponent<MeshFilter>().mesh.vertices.Max(v => v.y), carY - 30, carY + 40));
    }

    [Fact]
    public void ACoinCountsOnceAndFadesAway()
    {
        StartRun();
        Host.Wait(3);
        var coin = Host.Find("Roads/Road Piece/RoadCoin(Clone)");
        var y = coin.transform.position.y;
        Log();
        Assert.True(Host.Touch(CarUp, "Roads/Road Piece/RoadCoin(Clone)"));
        Assert.Equal("1", Scene.pad.Coins.text);
        Assert.Contains("plays GetCoin", Log());
        Host.Wait(0.5f);
        // Half a second after pickup the coin has risen more than 4 units, faded, and the coins
        // label has grown past scale 1.
        Assert.True(coin.transform.position.y > y + 4);
        Assert.True(coin.GetComponent<SpriteRenderer>().color.a < 1);
        Assert.True(Scene.pad.Coins.transform.localScale.x > 1);
        // A second touch of the same coin must not count again: CoinPicked stays 1.
        Host.Touch(CarUp, "Roads/Road Piece/RoadCoin(Clone)");
        Assert.Equal(1, Scene.Monitor.CoinPicked.Value);
        Host.Wait(0.6f);
        // Gone 1.1 s after pickup; compared with == null for the same reason as the road piece.
        Assert.True(coin == null);
    }

    [Fact]
    public void ACrashStopsTheCarAndShowsTheResult()
    {
        StartRun();
        Host.Touch(CarUp, "Roads/RoadFlag(Clone)");
        Host.Wait(3);
        Assert.True(Host.Touch(CarUp, "Roads/Road Piece/RoadCoin(Clone)"));
        Log();
        Assert.True(Host.Touch(CarUp, "Roads/Road Piece/Left Mesh"));
        Assert.Contains("plays CarCrash", Log());
        Assert.Contains("Smoke", Show("DriverScene/game/Car"));
        Assert.Equal(CarStatue.Stop, Scene.Monitor.CarStatus.Value);
        var stopped = Host.Find("DriverScene/game/Car").transform.position;
        Host.Wait(0.5f);
        // The result screen is still hidden half a second after the crash and shown 0.2 s later.
        Assert.Null(Host.Find("EndUI"));
        Host.Wait(0.2f);
        // Mileage is cut to a whole number for the comparison with the printed texts.
        var mileage = (long)Scene.Monitor.Mileage;
        Assert.Contains("TMP \"" + mileage + "\"", Show("EndUI/Mileage"));
        Assert.Contains("Text \"1 (+1)\"", Show("EndUI/Coin"));
        Assert.Contains("Text \"Best " + mileage + "\"", Show("EndUI/Best"));
        Assert.Contains("\\u0022BestMileage\\u0022:" + mileage + ",\\u0022Coins\\u0022:1", File.ReadAllText(Path.Combine(DataPath, "PlayerPrefs.json")));
        Assert.Equal(stopped, Host.Find("DriverScene/game/Car").transform.position);
        // A second crash touch while stopped plays no crash sound.
        Host.Touch(CarUp, "Roads/Road Piece/Right Mesh");
        Assert.DoesNotContain("CarCrash", Log());
    }

    [Fact]
    public void RetryLaysTheRoadAgainAndStartsANewRun()
    {
        StartRun();
        Host.Touch(CarUp, "Roads/RoadFlag(Clone)");
        Host.Wait(3);
        Assert.True(Host.Touch(CarUp, "Roads/Road Piece/RoadCoin(Clone)"));
        Crash();
        Tap("EndUI/RestartBtn");
        Assert.Contains("Animator show=false", Show("EndUI"));
        Host.Wait(1.1f);
        // After Retry the result screen animates out: still present at 1.1 s and gone by 1.3 s.
        Assert.NotNull(Host.Find("EndUI"));
        Host.Wait(0.2f);
        Assert.Null(Host.Find("EndUI"));
        Assert.Null(Host.Find("GuideUI"));
        // The guide was already seen, so the new run goes straight to PreStart with coins, mileage
        // and car position reset, and reaches Start 1.2 s later.
        Assert.Equal(CarStatue.PreStart, Scene.Monitor.CarStatus.Value);
        Assert.Equal("0", Scene.pad.Coins.text);
        Assert.Equal(0, Scene.Monitor.Mileage);
        Assert.Contains("Car (0.00, -5.00, -0.10)", Show("DriverScene/game"));
        Host.Wait(1.2f);
        Assert.Equal(CarStatue.Start, Scene.Monitor.CarStatus.Value);
    }

    [Fact]
    public void TheGarageListsTheCarsAndOkChoosesAnOwnedOne()
    {
        SaveUser(30, "[3]");
        StartRun();
        Crash();
        Tap("EndUI/CarsBtn");
        Host.Wait(0.1f);
        var items = Host.Find("CarsUI/CarsLayout").transform.Cast<Transform>().ToList();
        Assert.Equal(6, items.Count);
        // Six cars, of which four stay locked, so two are unlocked with car 3 owned from the saved
        // "[3]".
        Assert.Equal(4, items.Count(i => i.Find("Lock").gameObject.activeSelf));
        Assert.Equal("RGBA(0.878, 0.737, 0.114, 1.000)", items[1].Find("Back").GetComponent<UnityEngine.UI.Image>().color.ToString());
        Assert.Contains("Text \"30\"", Show("CarsUI/Coins"));
        Host.Wait(1);
        Assert.Contains("rotation", Show("CarsUI/CarsLayout/CarItem(Clone)#1"));

        Tap("CarsUI/CarsLayout/CarItem(Clone)#2");
        Tap("CarsUI/CarsLayout/CarItem(Clone)#3");
        Host.Wait(0.3f);
        Assert.Contains("OtherCar (0.00, 0.00, 0.00) anchored (2", Show("CarsUI/Road"));
        Host.Wait(1);
        // After picking car 3 its image slides in, and OK then makes it the car used by the next
        // run.
        Assert.Contains("Car (0.00, 0.00, 0.00) anchored (0.00, 0.00) | Image Car3", Show("CarsUI/Road"));
        Assert.Contains("AudioSource BackgroundShop playing", Show("AudioManager"));
        Tap("CarsUI/OK");
        Host.Wait(0.1f);
        Assert.Null(Host.Find("CarsUI"));
        Tap("EndUI/RestartBtn");
        Host.Wait(1.3f);
        Assert.Contains("SpriteRenderer Car3", Show(CarUp));

        Host.Wait(1);
        Crash();
        Tap("EndUI/CarsBtn");
        Host.Wait(0.1f);
        // Back also closes the garage.
        Tap("CarsUI/Back");
        Host.Wait(0.1f);
        Assert.Null(Host.Find("CarsUI"));
    }

    [Fact]
    public void UnlockBuysWithEnoughCoinsAndVideoAsksForAReward()
    {
        SaveUser(600);
        StartRun();
        Crash();
        Tap("EndUI/CarsBtn");
        Host.Wait(0.1f);
        Tap("CarsUI/CarsLayout/CarItem(Clone)#2");
        Host.Wait(1.1f);
        // Car 2 costs 500, so the 600 seeded coins leave 100, and the file then lists only car 2
        // as owned.
        Assert.Contains("TMP \"500\"", Show("CarsUI/Unlock"));
        Assert.Null(Host.Find("CarsUI/OK"));
        Tap("CarsUI/Unlock");
        Assert.Contains("Text \"100\"", Show("CarsUI/Coins"));
        Assert.False(Host.Find("CarsUI/CarsLayout/CarItem(Clone)#2").transform.Find("Lock").gameObject.activeSelf);
        Assert.NotNull(Host.Find("CarsUI/OK"));
        Assert.Null(Host.Find("CarsUI/Unlock"));
        Assert.Contains("\\u0022Coins\\u0022:100,\\u0022OwnCars\\u0022:[2]", File.ReadAllText(Path.Combine(DataPath, "PlayerPrefs.json")));

        Tap("CarsUI/CarsLayout/CarItem(Clone)#3");
        Host.Wait(1.1f);
        // With 100 coins left, Unlock is disabled for car 3, and tapping it leaves the coins as
        // they are.
        Assert.Contains("Button disabled", Show("CarsUI/Unlock"));
        Host.Tap("CarsUI/Unlock");
        var color = Show("CarsUI/Video/Image");
        Host.Wait(1);
        // The video button's image colour changes over a second.
        Assert.NotEqual(color, Show("CarsUI/Video/Image"));
        Log();
        Tap("CarsUI/Video");
        Assert.Contains("ShowRewardBasedVideo: no reward", Log());
        Assert.Contains("Text \"100\"", Show("CarsUI/Coins"));
        // The ad manager is a shared instance, so the reward switch is turned off again in finally
        // to keep it from leaking into other tests even if the tap throws.
        GoogleMobileAdsManager.Instance.RewardForTests = true;
        try
        {
            Tap("CarsUI/Video");
        }
        finally
        {
            GoogleMobileAdsManager.Instance.RewardForTests = false;
        }
        // A rewarded video adds 50 coins: 100 becomes 150.
        Assert.Contains("Text \"150\"", Show("CarsUI/Coins"));
    }

    [Fact]
    public void TheSoundSwitchSilencesTheGame()
    {
        // Marks the guide as seen, so Start leads straight into a run.
        PlayerPrefs.SetInt("pref_has_show_guide", 1);
        Launch();
        Tap("StartUI/Btns/SoundBtn");
        Assert.Contains("Image SoundOff", Show("StartUI/Btns/SoundBtn/Image"));
        // The prefs file is written indented, hence the space after the colon.
        Assert.Contains("\"pref_setting_sound_off\": 1", File.ReadAllText(Path.Combine(DataPath, "PlayerPrefs.json")));
        Log();
        Tap("StartUI/StartBtn");
        Host.Wait(2.2f);
        Host.Press(Pad + "BottomPad/Btns/LeftBtn");
        Host.Wait(0.2f);
        Host.Release(Pad + "BottomPad/Btns/LeftBtn");
        Crash();
        // While sound is off no AudioSource plays anything through start, steering and crash.
        Assert.DoesNotContain("AudioSource plays", Log());
        Tap("EndUI/Btns/SoundBtn");
        Assert.Contains("Image SoundOn", Show("EndUI/Btns/SoundBtn/Image"));
        Tap("EndUI/RestartBtn");
        Host.Wait(1.3f);
        Assert.Contains("AudioSource plays CarStart", Log());
    }

    [Fact]
    public void ShareWritesAScreenshotAndHandsItToThePlugIn()
    {
        Launch();
        Tap("StartUI/Btns/ShareBtn");
        Host.Frame(1f / 60);
        // The first four bytes 137, 80, 78, 71 are the PNG file signature; backslashes are swapped
        // for slashes so the path check also holds with Windows separators.
        var png = Directory.GetFiles(Path.Combine(DataPath, "snapshot"), "*.png").Single();
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(png).Take(4));
        Assert.Contains("AndroidJavaClass com.seltetix.nativeshare.Utils.shareImage(Share Message, " + png.Replace('\\', '/'), Log().Replace('\\', '/'));
        Share.NativeShare.ShareText("title", "message");
        Assert.Contains("shareText(title, message)", Log());
        Texture2D taken = null;
        // A one-frame advance of 1/60 s is enough for the snapshot callback to be called with the
        // captured texture.
        Share.TalkSnapshotBehaviour.Get(Camera.main.transform).TakeSnapshot(t => taken = t);
        Host.Frame(1f / 60);
        Assert.NotNull(taken);
    }

    [Fact]
    public void LeaderboardAndStoreOpenFromBothScreens()
    {
        StartRun();
        Log();
        Crash();
        Tap("EndUI/Btns/LeaderboardBtn");
        Tap("EndUI/Btns/NoAdsBtn");
        Host.NewScene();
        Launch();
        Tap("StartUI/Btns/LeaderboardBtn");
        Tap("StartUI/Btns/NoAdsBtn");
        var log = Log();
        // Splitting on a marker gives one more part than the marker occurs, so two occurrences
        // give three parts and the count is 2: one from the result screen and one from the title
        // screen.
        Assert.Equal(2, log.Split("LeaderboardManager.ShowLeaderboard").Length - 1);
        Assert.Equal(2, log.Split("OpenURL https://www.taptap.com/app/").Length - 1);
    }

    [Fact]
    public void ProgressIsKeptForTheNextLaunch()
    {
        SaveUser(600);
        StartRun();
        Host.Wait(3);
        Assert.True(Host.Touch(CarUp, "Roads/Road Piece/RoadCoin(Clone)"));
        Crash();
        var best = (long)Scene.Monitor.Mileage;
        Tap("EndUI/Btns/SoundBtn");
        Tap("EndUI/CarsBtn");
        Host.Wait(0.1f);
        Tap("CarsUI/CarsLayout/CarItem(Clone)#2");
        Host.Wait(1.1f);
        Tap("CarsUI/Unlock");

        Host.NewScene();
        Launch();
        Assert.Contains("Image SoundOff", Show("StartUI/Btns/SoundBtn/Image"));
        var user = Logic.Components.GameManager.Instance.GetInstance<UserService>();
        // Coins go from 600, plus 1 picked coin, minus 500 for car 2, to 101.
        Assert.Equal(101, user.Me.Coins);
        Assert.Equal(best, user.Me.BestMileage);
        Assert.True(user.IsOwnCar(2));
        Tap("StartUI/StartBtn");
        Host.Wait(1.1f);
        Assert.Null(Host.Find("GuideUI"));
    }

    [Fact]
    public void TheDebugSettingDialogShowsOneRow()
    {
        Launch();
        var dialog = ViewManager.Instance.Show<DebugSettingDialog>();
        Host.Frame(1f / 60);
        Assert.Equal("DebugSettingDialog", dialog.name);
        var content = Show("DebugSettingDialog/RootView/ContentLayout");
        // The first row sits at y -30; a second row added later lands at -90, 60 lower.
        Assert.Contains("Label (0.00, 0.00, 0.00) anchored (0.00, -30.00) | Text \"test\"", content);
        Assert.Contains("Value (0.00, 0.00, 0.00) anchored (200.00, -30.00) | Slider", content);

        ViewManager.Instance.DestoryView<DebugSettingDialog>();
        var again = ViewManager.Instance.Show<DebugSettingDialog>();
        Host.Frame(1f / 60);
        // After DestoryView, Show builds a new dialog and GetView finds that same instance.
        Assert.Same(again, ViewManager.Instance.GetView<DebugSettingDialog>());
        again.AddContextView<UnityEngine.UI.Slider>("second");
        Assert.Contains("Label (0.00, 0.00, 0.00) anchored (0.00, -90.00) | Text \"second\"", Show("DebugSettingDialog/RootView/ContentLayout"));
    }

    [Fact]
    public void AutoDriveFollowsThePathPoints()
    {
        StartRun();
        var roadManager = Scene.game.roadManager;
        var car = Host.Find("DriverScene/game/Car").transform;
        var target = roadManager.NextPoint;
        roadManager.StartAuto();
        // StartAuto moves NextPoint on, so the old value is the point the car is first sent to.
        Assert.NotEqual(target, roadManager.NextPoint);
        Host.Wait(0.1f);
        // Within 0.1 s the car is less than 0.2 units from that first point, and three seconds on
        // it is less than 2 units from the current next point.
        Assert.True(((Vector2)car.position - target).magnitude < 0.2f);
        Host.Wait(3);
        var toNext = (Vector3)roadManager.NextPoint - car.position;
        Assert.True(toNext.magnitude < 2);
        // The car's first two children end up turned alike.
        Assert.Equal(car.GetChild(0).rotation, car.GetChild(1).rotation);
    }
}
