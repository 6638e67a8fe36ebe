/*
 * Drives the game through Host.Run commands and checks the status line, the captured error log and
 * static game state after each sequence of clicks, keys, waits and touches. The constructor
 * redirects standard error into log and restarts the host, so each test begins at scene 0 with no
 * preferences, objects or pending invokes. Level saves OpenLevels and clicks through the level
 * list into gameplay. Interstitials counts ad requests by the line the ad script logs, and waits
 * are seconds that Run turns into 1/64 s frames.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the jobs of shared/jobs.md through the example host, from a fresh start.
public class JobTests
{
    /// <summary>
    /// Debug.Log writes to standard error, so this collects the sound and ad-request lines the
    /// tests count.
    /// </summary>
    StringWriter log = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own log and a restart.
    /// Standard error is redirected before Start so that lines logged by scene 0 are caught too.
    /// </summary>
    public JobTests()
    {
        Console.SetError(log);
        Host.Start();
    }

    static string Play(params string[] commands)
    {
        // Stays null when no command is given; otherwise it holds the last command's answer.
        string status = null;
        foreach (string command in commands) status = Host.Run(command);
        return status;
    }

    // Opens the level list with `open` levels saved, then plays level n.
    static string Level(int n, int open = 1)
    {
        // The value is saved before the list scene opens, so the list sees it.
        PlayerPrefs.SetInt("OpenLevels", open);
        return Play("click OnClickLevel", "click GamePlay " + n);
    }

    /// <summary>
    /// n occurrences split the log into n + 1 pieces.
    /// </summary>
    int Interstitials() { return log.ToString().Split("interstitial asked for").Length - 1; }

    [Fact]
    public void OpenLevelList()
    {
        Assert.StartsWith("scene 1 ", Play("click OnClickLevel"));
        Assert.Contains("sound click", log.ToString());
    }

    [Fact]
    public void FirstRunOpensLevelOneAndTheListIsKept()
    {
        // Range(2, 19) runs from 2 to 20: on a first run only level 1 is open, and the list saves
        // OpenLevels 1.
        Assert.Equal("scene 1 | OpenLevels 1 | locks [" + string.Join(",", Enumerable.Range(2, 19)) + "]", Play("click OnClickLevel"));
        // The level list object outlives the gameplay scene and the menu, and opening the list
        // again still leaves only one.
        Play("click GamePlay 1", "click MainMenu");
        Assert.NotNull(GameObject.Find("LevelController"));
        Play("click OnClickLevel");
        Assert.Single(UnityEngine.SceneManagement.SceneManager.objects, o => o.name == "LevelController");
    }

    [Theory]
    [InlineData(5, "OpenLevels 5 | locks [6,7,8,9,10,11,12,13,14,15,16,17,18,19,20]")]
    [InlineData(25, "OpenLevels 20 | locks []")]
    public void SavedOpenLevelsHideTheirLocks(int open, string expected)
    {
        PlayerPrefs.SetInt("OpenLevels", open);
        Assert.Equal("scene 1 | " + expected, Play("click OnClickLevel"));
    }

    [Fact]
    public void LockedLevelTakesNoClick()
    {
        // Level 2 is locked on a first run, so the click leaves the list open and asks for no ad.
        Assert.StartsWith("scene 1 ", Play("click OnClickLevel", "click GamePlay 2"));
        Assert.Equal(0, Interstitials());
    }

    [Fact]
    public void GoBack()
    {
        Assert.StartsWith("scene 0 ", Play("click OnClickLevel", "click Back"));
        // Escape in gameplay goes back to the level list.
        Assert.StartsWith("scene 1 ", Play("click OnClickLevel", "click GamePlay 1", "key Escape"));
    }

    [Fact]
    public void PlayLevel()
    {
        // Level 3 with three levels open gives one ad request on entry, and (3 - 1) % 10 = 2 gives
        // Position3.
        Assert.StartsWith("scene 2 ", Level(3, 3));
        Assert.Equal(1, Interstitials());
        Assert.Equal(3, LevelManager.Instance.currentLevel.LevelNumber);
        Assert.Equal(PlayerPosition.Position3, LevelManager.Instance.currentLevel.position);
    }

    [Fact]
    public void LevelSetUpPlacesAndShowsPaths()
    {
        Level(7, 7);
        Assert.True(CustomController.SecondVehicle);
        // Level 7 sets the static second-vehicle flag and shows Path2 and Path7. Level 2
        // afterwards clears the flag and shows only Path2.
        Assert.Equal(new[] { 2, 7 }, Enumerable.Range(1, 10).Where(n => GameObject.Find("Path" + n) != null));
        Assert.Equal(new Vector3(572.25f, 0.2254031f, 807.9f), GameObject.Find("Crane").transform.position);
        Assert.Equal(Quaternion.Euler(new Vector3(0f, 90f, 0f)), GameObject.Find("Truck").transform.rotation);
        Play("click MainMenu", "click OnClickLevel", "click GamePlay 2");
        Assert.False(CustomController.SecondVehicle);
        Assert.Equal(new[] { 2 }, Enumerable.Range(1, 10).Where(n => GameObject.Find("Path" + n) != null));
    }

    [Fact]
    public void TimeRunsOutAndLoses()
    {
        Level(1);
        // 4.5 s is 288 frames, leaving about 115.5 of 120 s, shown as 01 : 55. Waiting 116 s more
        // passes the limit.
        Assert.Contains("timer 01 : 55 |", Play("wait 4.5"));
        Assert.Contains("shown [LoseDialog] | cameras [MainCamera,CraneCamera] | driving []", Play("wait 116"));
        Assert.Equal(0, Time.timeScale);
    }

    /// <summary>
    /// Against 120 s, 54.5 leaves about 65.5 (01 : 05), 109.5 leaves about 10.5 (00 : 10, not red)
    /// and 110.5 leaves about 9.5 (00 : 09, red).
    /// </summary>
    [Theory]
    [InlineData(54.5, "timer 01 : 05 |")]
    [InlineData(109.5, "timer 00 : 10 |")]
    [InlineData(110.5, "timer 00 : 09 red |")]
    public void TimerTextIsPaddedAndRedOnlyUnderTenSeconds(double seconds, string expected)
    {
        Level(1);
        Assert.Contains(expected, Play("wait " + seconds));
    }

    [Fact]
    public void PauseFreezesAndResumeUndoes()
    {
        Level(1);
        // While paused, five seconds pass with the timer held at 01 : 59 and no vehicle driving.
        // Resume gives the crane back and lets time run again.
        Assert.Contains("timer 01 : 59 | shown [PauseDialog] | cameras [MainCamera,CraneCamera] | driving []", Play("click paused", "wait 5"));
        Assert.Contains("timer 01 : 54 | shown [] | cameras [MainCamera,CraneCamera] | driving [Crane]", Play("click Resume", "wait 5"));
    }

    [Fact]
    public void TruckIsTheDrivenVehicleAfterHandover()
    {
        Level(6, 6);
        // At level 6 the truck takes over, so pausing turns it off and Resume gives back the
        // truck, not the crane.
        Play("touch Crane Cube", "wait 4.5");
        Assert.Contains("driving []", Play("click paused"));
        Assert.Contains("driving [Truck]", Play("click Resume"));
        Assert.Contains("shown [LoseDialog] | cameras [TruckCamera] | driving []", Play("wait 116"));
    }

    [Fact]
    public void RestartMainMenuAndExit()
    {
        Level(2, 2);
        Play("touch Crane Cube", "wait 3", "click paused");
        // Restart rebuilds level 2 from its start, with a full timer and the crane back at its
        // starting place.
        Assert.Contains("timer 01 : 59 | shown [] | cameras [MainCamera,CraneCamera] | driving [Crane]", Play("click Restart"));
        Assert.Equal(2, LevelManager.Instance.currentLevel.LevelNumber);
        Assert.Equal(new Vector3(572.25f, 0.2254031f, 807.9f), GameObject.Find("Crane").transform.position);
        // Leaving the paused game by MainMenu or by Exit puts Time.timeScale back to 1.
        Assert.StartsWith("scene 0 ", Play("click paused", "click MainMenu"));
        Assert.Equal(1, Time.timeScale);
        Assert.StartsWith("scene 0 ", Play("click OnClickLevel", "click GamePlay 1", "click paused", "click Exit"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void NextPlaysTheFollowingLevel()
    {
        Level(1);
        Play("touch Crane Cube", "wait 6");
        // Next plays the entry after the one played, levels[1], which is level 2.
        Assert.Contains("timer 01 : 59 | shown []", Play("click Next"));
        Assert.Same(GameObject.Find("LevelController").GetComponent<LevelController>().levels[1], LevelManager.Instance.currentLevel);
        Assert.Equal(2, LevelManager.Instance.currentLevel.LevelNumber);
    }

    /// <summary>
    /// CarFollow 1, 2 and 3 pick FrontCamera, FrontCamera1 and FrontCamera2; unset (0) shows none.
    /// The front view hides MainCamera, and the back view restores it.
    /// </summary>
    [Theory]
    [InlineData(1, ",FrontCamera")]
    [InlineData(2, ",FrontCamera1")]
    [InlineData(3, ",FrontCamera2")]
    [InlineData(0, "")]
    public void FrontCameraFollowsCarFollowAndBackRestoresMain(int carFollow, string front)
    {
        Level(1);
        if (carFollow > 0) PlayerPrefs.SetInt("CarFollow", carFollow);
        Assert.Contains("cameras [CraneCamera" + front + "]", Play("click FrontCameraView"));
        Assert.Contains("cameras [MainCamera,CraneCamera]", Play("click BackCameraView"));
    }

    [Fact]
    public void CraneDeliveryWinsCraneOnlyLevel()
    {
        Level(1);
        GameObject crane = Host.Named("Crane"), cube = Host.Named("Cube");
        crane.GetComponent<RCCCarControllerV2>().speed = 10;
        Assert.Contains("cameras [MainCamera] | driving []", Play("touch Crane Cube"));
        Assert.False(cube.activeSelf);
        Assert.Equal(0, crane.GetComponent<RCCCarControllerV2>().speed);
        Assert.Equal(cube.transform.position, crane.transform.position);
        Assert.Equal(cube.transform.rotation, crane.transform.rotation);
        Assert.True(crane.GetComponent<Animation>().isPlaying);
        // After the touch, the real container still shows at about 1.4 s and is swapped for the
        // crane's one by about 1.5 s. By about 4.5 s it lies on the Flatbed under gravity, and the
        // win dialog appears between about 5.4 and 5.5 s.
        Play("wait 1.4");
        Assert.True(Host.Named("Container").activeSelf);
        Play("wait 0.1");
        Assert.False(Host.Named("Container").activeSelf);
        Assert.True(Host.Named("CraneContainer").activeSelf);
        Play("wait 3");
        Rigidbody body = Host.Named("CraneContainer").GetComponent<Rigidbody>();
        Assert.Same(Host.Named("Flatbed").transform, body.transform.parent);
        Assert.True(body.useGravity);
        Assert.False(body.isKinematic);
        Assert.Equal(2, Hit.choose);
        Assert.Contains("OpenLevels 1 | timer 01 : 54 | shown []", Play("wait 0.9"));
        Assert.Contains("OpenLevels 2 | timer 01 : 54 | shown [WinDialog]", Play("wait 0.1"));
        Assert.Equal(0, Time.timeScale);
        // One ad request comes on entering the level and one on the win.
        Assert.Equal(2, Interstitials());
    }

    [Fact]
    public void CraneDeliveryHandsOverToTheTruck()
    {
        Level(6, 6);
        // At level 6 the drop hands control to the truck, with its camera and controller, and the
        // real container falls with gravity.
        Assert.Contains("shown [] | cameras [TruckCamera] | driving [Truck]", Play("touch Crane Cube", "wait 4.5"));
        Rigidbody body = Host.Named("Container").GetComponent<Rigidbody>();
        Assert.True(body.useGravity);
        Assert.False(body.isKinematic);
        // Five more seconds bring no win, because the truck still has to deliver.
        Assert.Contains("OpenLevels 6 | timer 01 : 50 | shown []", Play("wait 5"));
    }

    [Fact]
    public void TruckLoadsAndDelivers()
    {
        Level(6, 6);
        Play("touch Crane Cube", "wait 4.5", "touch Truck CraneContainer");
        GameObject craneContainer = Host.Named("CraneContainer");
        // Touching the crane's container loads it: its Rigidbody goes and its collider is turned
        // off. Reaching FinalDestination then wins and raises OpenLevels from 6 to 7.
        Assert.Null(craneContainer.GetComponent<Rigidbody>());
        Assert.False(craneContainer.GetComponent<MeshCollider>().enabled);
        Assert.Contains("OpenLevels 7 | timer 01 : 55 | shown [WinDialog] | cameras [TruckCamera] | driving []", Play("touch Truck FinalDestination"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(2, Interstitials());
    }

    // A replay of a lower level (crane win) and a win at 16 (truck win) leave OpenLevels as it is.
    [Theory]
    [InlineData(2, 3)]
    [InlineData(16, 16)]
    public void OnlyTheHighestOpenLevelBelowSixteenRaisesOpenLevels(int level, int open)
    {
        Level(level, open);
        Play("touch Crane Cube", "wait 6");
        // A level with a second vehicle is finished at FinalDestination. A crane-only level has
        // already won, and wait 0 runs no frame, so it only reads the status.
        string status = CustomController.SecondVehicle ? Play("touch Truck FinalDestination") : Play("wait 0");
        Assert.Contains("OpenLevels " + open + " | timer 01 : 5", status);
        Assert.Contains("shown [WinDialog]", status);
    }

    [Fact]
    public void CraneCrashLoses()
    {
        Level(1);
        // The crane touching the truck loses at once and freezes time.
        Assert.Contains("shown [LoseDialog] | cameras [MainCamera,CraneCamera] | driving []", Play("touch Crane Truck"));
        Assert.Equal(0, Time.timeScale);
    }
}
