using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using Xunit;

// The stand-in's scene and clock are shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    StringWriter output = new();

    // A fresh run of the start, then the typed commands.
    void Play(bool controller, params string[] commands)
    {
        (Time.frameCount, Application.quitRequested) = (0, false);
        // Only what is printed during frames, such as the played clips, lands here; Step's status
        // lines go back to Run and are dropped.
        Console.SetOut(output);
        Program.AddScenes(controller);
        SceneManager.LoadScene("Menu");
        Run(commands);
    }

    static void Run(params string[] commands)
    {
        foreach (string command in commands) Assert.DoesNotContain("usage", Program.Step(command));
    }

    static Transform Player => GameObject.Find("Player").transform;
    static float Facing => MathF.Atan2(Player.forward.x, Player.forward.z) * 180 / MathF.PI;
    static string Text(string name) => Program.Find<TextMeshProUGUI>(name).text;
    static Time_Controller Clock => Program.Find<Time_Controller>("Time Controller");
    /// <summary>
    /// Walks along +x for about 0.2 s toward the door, which AddScenes places at x = 3, then stops.
    /// </summary>
    static void ToDoor() => Run("move 1 0", "wait 0.2", "move 0 0");
    /// <summary>
    /// Each phase step is an interact followed by 0.2 s, which is longer than the 0.1 s the
    /// interact flag is expected to stay raised.
    /// </summary>
    static void NextPhase(int times = 1) { for (int i = 0; i < times; i++) Run("interact", "wait 0.2"); }

    [Fact]
    public void StartLoadsTheLevelAndQuitEnds()
    {
        Play(false, "start");
        Assert.Equal("Level", SceneManager.activeScene);
        Run("quit");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void CameraEasesAfterThePlayerAtItsOffset()
    {
        Play(false, "start", "move 1 0");
        Assert.True(Camera.main.transform.position.x > 0);
        Run("wait 1");
        Assert.Equal((0, 60), (QualitySettings.vSyncCount, Application.targetFrameRate));
        Assert.InRange(Camera.main.transform.position.x, 1, Player.position.x - 1);
        Run("move 0 0", "wait 5");
        // After 5 still seconds, the camera must sit within 0.01 of the player plus the (0, 10,
        // -10) offset taken in AddScenes.
        Assert.Equal(0, Vector3.Distance(Player.position + new Vector3(0, 10, -10), Camera.main.transform.position), 0.01f);
    }

    [Fact]
    public void MusicPlaysTheDaySongThenTheNightSongThenTheDaySong()
    {
        Play(false, "start");
        ToDoor();
        NextPhase(3);
        Assert.Equal("plays day (looped)\nplays night (looped)\nplays day (looped)\n", output.ToString().Replace("plays interact\n", ""));
    }

    [Fact]
    public void WalkingWithTheStickTurnsThePlayerTheWayItWalks()
    {
        Play(true, "start", "move 1 0", "wait 1");
        Assert.InRange(Player.position.x, 10, 11);
        Assert.Equal(90, Facing, 1);
    }

    [Fact]
    public void AimingTurnsThePlayerWhileItWalksAnotherWay()
    {
        Play(false, "start", "mouse -5 0", "move 0 1", "wait 0.5");
        Assert.InRange(Player.position.z, 5, 6);
        // The mouse point (-5, 0) stands for the ground point (-5, 0, 0), so from a player at x =
        // 0 the expected heading is atan2(-5, -z), within 2 degrees.
        Assert.Equal(MathF.Atan2(-5, -Player.position.z) * 180 / MathF.PI, Facing, 2f);
        Play(true, "start", "stick 0 -1", "move 1 0", "wait 0.5");
        Assert.InRange(Player.position.x, 5, 6);
        Assert.Equal(180, Math.Abs(Facing), 1);
    }

    [Fact]
    public void InteractRaisesTheFlagForATenthOfASecondAndSometimesPlaysASound()
    {
        Play(false, "start", "interact");
        Assert.True(Program.Find<Player_Controller>("Player").interact);
        Run("wait 0.1");
        Assert.False(Program.Find<Player_Controller>("Player").interact);
        // The sound is not played on every interact, so up to 300 phase steps are tried until it
        // appears.
        for (int i = 0; i < 300 && !output.ToString().Contains("plays interact"); i++) NextPhase();
        Assert.Contains("plays interact", output.ToString());
    }

    [Fact]
    public void PlantingSpendsASeedOnlyWithASeedAndAfterTheDelay()
    {
        Play(false, "start", "plant");
        Run("wait 0.2", "plant");
        Assert.Equal("Seeds: 2", Text("Seed Counter"));
        Run("wait 0.4", "plant", "wait 0.6", "plant", "wait 0.6", "plant");
        Assert.Equal("Seeds: 0", Text("Seed Counter"));
    }

    [Fact]
    public void ShootingFiresASpreadAfterTheFirstSecondAndTheCooldown()
    {
        Play(false, "start", "shoot");
        Assert.Equal(0, Program.Count("Bullet(Clone)"));
        Run("wait 1", "shoot", "wait 1", "shoot");
        Assert.Contains("plays shotgun", output.ToString());
        foreach (GameObject bullet in GameObject.scene.FindAll(o => o.name == "Bullet(Clone)"))
        {
            Vector3 velocity = bullet.GetComponent<Rigidbody>().velocity;
            // The bounds are divided by 60 because the stub's AddForce adds the force times the
            // 1/60 s frame to the velocity.
            Assert.InRange(Vector3.Distance(velocity, Vector3.zero), 2500f / 60, 3500f / 60);
            Assert.InRange(MathF.Atan2(velocity.x, velocity.z) * 180 / MathF.PI, -17.6f, 17.6f);
        }
        Assert.Equal(10, Program.Count("Bullet(Clone)"));
        Run("wait 0.5", "shoot");
        Assert.Equal(20, Program.Count("Bullet(Clone)"));
    }

    [Fact]
    public void InteractingAtTheDoorStepsThePhasesAndTheLight()
    {
        Play(false, "start");
        NextPhase();
        Assert.Equal(1, Clock.Time_Phase);
        ToDoor();
        NextPhase();
        Assert.Equal(2, Clock.Time_Phase);
        Assert.Equal(new Color(0.7f, 0.72f, 0.3f), Program.Find<Light>("Directional Light").color);
        NextPhase();
        Assert.Equal(new Color(0.2f, 0.2f, 0.2f), Program.Find<Light>("Directional Light").color);
        NextPhase();
        Assert.Equal(new Color(1, 0.92f, 0.55f), Program.Find<Light>("Directional Light").color);
    }

    [Fact]
    public void NewDaysBringTheWeatherOnWednesdayAndTheRentOnSunday()
    {
        Play(false, "start");
        ToDoor();
        foreach (string day in new[] { "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday", "Monday" })
        {
            // Three phase steps make one day, checked over a full week: only Wednesday shows the
            // weather and only Sunday shows the rent notice.
            NextPhase(3);
            Assert.Equal((day, day == "Wednesday", day == "Sunday"), (Text("Day Text"), Clock.Weather.activeSelf, Clock.RentDay.activeSelf));
        }
    }

    [Fact]
    public void EachNightSpawnsOneWaveAndRentDaysNightPaysTheRent()
    {
        Play(false, "start");
        ToDoor();
        NextPhase(2);
        Run("wait 1");
        // Two phase steps from Monday are expected to bring one enemy per spawn point and leave
        // the money at 100, since Monday is not rent day.
        Assert.Equal((2, 100), (Program.Count("Enemy(Clone)"), Program.Find<Economy>("Menu Manager").Money));
        Assert.Equal(new Vector3(-10, 0, 10), GameObject.Find("Enemy(Clone)").transform.position);
        NextPhase(1 + 5 * 3);
        // Sixteen more steps land on Sunday: six nights of two enemies make 12, and no rent has
        // been paid yet.
        Assert.Equal(("Sunday", 100, 12), (Text("Day Text"), Program.Find<Economy>("Menu Manager").Money, Program.Count("Enemy(Clone)")));
        NextPhase(2);
        // Two more steps reach Sunday's night, which charges the rent of 50 set in AddScenes, so
        // 100 - 50 = 50.
        Assert.Equal(50, Program.Find<Economy>("Menu Manager").Money);
    }
}
