/*
 * Drives the player through Game.Do with the commands a user would type, then checks scene objects
 * and the scripts' static fields. Do captures what each batch prints, so tests can assert on
 * analytics events, Quit and OpenURL lines. Most tests reach Gameplay with ToGameplay first, and
 * event counters are subscribed only around the commands whose effects they count.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts the player as a new run does: the scripts' static state as a run begins, then the
/// Loader scene. The tests of one class run one at a time, so none sees another's state.
/// </summary>
public class JobTests
{
    /// <summary>
    /// The first test sees Gameplay after 61 + 59 + 3 = 123 frames, so 125 frames from Start is
    /// past the load.
    /// </summary>
    const string ToGameplay = "frames 125";

    /// <summary>
    /// xUnit builds a new instance per test, so this runs before each one: statics outlive a scene
    /// load, pausing leaves timeScale at 0, and Game.Start unloads the last test's scene.
    /// </summary>
    public JobTests()
    {
        typeof(GameLoader).GetField("firstLoad", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
        GearBox.s_Gear = 1;
        Gas.s_GasAmount = 0;
        Break.s_Active = false;
        Time.timeScale = 1;
        Game.Start();
    }

    static string Do(params string[] commands)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        foreach (var command in commands) Game.Do(command);
        return output.ToString();
    }

    static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    static WheelCollider Wheel(int i) => Get<WheelCollider>(new[] { "WheelFL", "WheelFR", "WheelRL", "WheelRR" }[i]);

    static float Angle(string name) => GameObject.Find(name).transform.rotation.eulerAngles.z;

    [Fact]
    public void LoaderFillsTheSliderOverTwoSecondsThenShowsGameplay()
    {
        // At 1/60 s a frame, 61 frames leave the bar at 0.5 to two places; the scene is still
        // Loader after 120 frames and Gameplay after 123.
        Do("frames 61");
        Assert.Equal(0.5, Get<Slider>("LoadingBar").value, 2);
        Do("frames 59");
        Assert.Equal("Loader", SceneManager.activeScene);
        Do("frames 3");
        Assert.Equal("Gameplay", SceneManager.activeScene);
    }

    [Fact]
    public void HoldingGasDrivesAllFourWheelsAndRevsTheEngine()
    {
        Do(ToGameplay, "press Gas", "frames 59");
        // Gas and revs are read one frame early so that frame's results can be predicted: from 0
        // revs at gas 1, Lerp would give 21000 / 60 = 350.
        float gas = Gas.s_GasAmount;
        int revs = CarController.s_RPM;
        Do("frames 1");
        Assert.InRange(gas, 0.5f, 1f);
        Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(3000 * gas, Wheel(i).motorTorque));
        Assert.Equal((int)Mathf.Lerp(revs, 21000 * gas, 1 / 60f), CarController.s_RPM);
        Assert.Equal(Mathf.Lerp(1, 2, CarController.s_RPM / 21000f), Get<AudioSource>("Truck").pitch);
        Assert.True(CarController.s_Fuel < 1);
        Do("release Gas", "frames 1");
        Assert.Equal(0, Gas.s_GasAmount);
    }

    [Fact]
    public void HoldingBrakeSplitsItsTorqueBetweenTheAxles()
    {
        Do(ToGameplay, "press Brake", "frames 1");
        Assert.Equal(new[] { 12500f, 12500f, 50000f, 50000f }, Enumerable.Range(0, 4).Select(i => Wheel(i).brakeTorque));
        Do("release Brake", "frames 1");
        Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(0, Wheel(i).brakeTorque));
    }

    [Fact]
    public void GearTapTogglesReverseWhichPullsBackOnlyUnderSpeedFive()
    {
        // Gear is pressed before the gas, so torque is negative; at speed 5 it falls to 0 within
        // two frames.
        Do(ToGameplay, "press Gear", "press Gas", "frames 30");
        Assert.Equal("reverse", Get<Image>("Gear").sprite.name);
        Assert.True(Wheel(0).motorTorque < 0);
        Do("speed 5", "frames 2");
        Assert.Equal(0, Wheel(0).motorTorque);
        Do("press Gear", "frames 1");
        Assert.Equal("drive", Get<Image>("Gear").sprite.name);
        Assert.True(Wheel(0).motorTorque > 0);
    }

    [Fact]
    public void DraggingTheWheelSteersTheFrontWheelsAndItCentresFasterWithSpeed()
    {
        // The Wheel sits at (200, 200); the pointer goes from (300, 200), right of it, to (200,
        // 300), above it: a quarter turn, read back as 90 on z.
        Do(ToGameplay, "drag Wheel 200 300 -100 100", "frames 2");
        Assert.Equal(90, Angle("Wheel"), 3);
        Assert.Equal(-11.25, Wheel(0).steerAngle, 3);
        Assert.Equal(Wheel(0).steerAngle, Wheel(1).steerAngle);
        // Standing still, the wheel stays at 90 after release; with speed it turns back, and 30
        // frames at speed 10 leave at most half the angle that was left at speed 2.
        Do("release Wheel", "frames 30");
        Assert.Equal(90, Angle("Wheel"), 3);
        Do("speed 2", "frames 30");
        float slow = Angle("Wheel");
        Do("speed 10", "frames 30");
        Assert.InRange(90 - slow, 1, 90);
        Assert.InRange(Angle("Wheel"), 0, slow / 2);
    }

    [Fact]
    public void ADragThatWouldReachAFullTurnIsDropped()
    {
        // Each drag is a quarter turn about (200, 200): right to top, top to left, left to bottom,
        // bottom to right; the fourth would make 360, so the wheel stays at 270.
        Do(ToGameplay, "drag Wheel 200 300 -100 100", "drag Wheel 100 200 -100 -100", "drag Wheel 200 100 100 -100", "drag Wheel 300 200 100 100", "frames 1");
        Assert.Equal(270, Angle("Wheel"), 3);
    }

    [Fact]
    public void GaugesShowSpeedRevsFuelAndTheFrameRate()
    {
        Do(ToGameplay, "speed 15", "press Gas", "frames 120");
        Assert.Equal(0, Angle("Speedometer Arrow"), 3);
        // The tachometer arrow runs from 150 at 0 revs to -150 at 20000, and the fuel arrow from
        // -13 when full to 13 when empty.
        Assert.Equal(150 - 300 * CarController.s_RPM / 20000f, Angle("Tachometer Arrow"), 3);
        Assert.Equal(13 - 26 * CarController.s_Fuel, Angle("FuelMeter Arrow"), 3);
        Assert.InRange(int.Parse(Get<Text>("FPS").text), 59, 60);
        Do("key Escape", "frames 2");
        Assert.InRange(int.Parse(Get<Text>("FPS").text), 59, 60);
    }

    [Fact]
    public void CameraEasesAfterTheTruckAtLeastTwoAboveTheGroundLookingAtItsPoint()
    {
        // At speed 20 the truck covers 20 units in 60 frames; at speed 0 it stays put for the
        // measured frame.
        Do(ToGameplay, "speed 20", "frames 60", "speed 0", "frames 1");
        var camera = GameObject.Find("Main Camera").transform;
        var toLookAt = GameObject.Find("LookAtPoint").transform.position - camera.position;
        Assert.InRange(GameObject.Find("FollowPoint").transform.position.z - camera.position.z, 0.5f, 3);
        Assert.Equal(2, camera.position.y, 3);
        // The truck moves only along z, so the pitch toward the look-at point reduces to -atan2(y,
        // z) of the offset.
        Assert.Equal(-Math.Atan2(toLookAt.y, toLookAt.z) * 180 / Math.PI, camera.rotation.eulerAngles.x, 3);
    }

    [Fact]
    public void TheTrucksCentreOfMassIsTheMarkersLocalPosition()
    {
        Do(ToGameplay);
        Assert.Equal(GameObject.Find("CenterOfMass").transform.localPosition, Get<Rigidbody>("Truck").centerOfMass);
    }

    [Fact]
    public void TheCheckpointStopsTheTruckAndShowsTheCompleteScreen()
    {
        Assert.Contains("Analytics gameStart count=1", Do(ToGameplay, "press Gas", "frames 10"));
        Assert.Contains("Analytics gameComplete count=1", Do("touch Checkpoint", "touch Ground"));
        Assert.Equal(new[] { "Complete" }, new[] { "Controls", "Navigation", "Complete", "Crush" }.Where(n => GameObject.Find(n).activeSelf));
        Assert.Equal(0, Get<AudioSource>("Truck").volume);
        Assert.Equal(50000, Wheel(3).brakeTorque);
    }

    [Fact]
    public void RunningOutOfFuelStopsTheTruckOnce()
    {
        int stops = 0;
        Action count = () => stops++;
        CarController.NoFuel += count;
        // 3000 frames is 50 s of held gas; NoFuel must fire once even though the frames go on
        // after the tank is empty.
        Do(ToGameplay, "press Gas", "frames 3000");
        CarController.NoFuel -= count;
        Assert.Equal(1, stops);
        Assert.True(GameObject.Find("FuelEmpty").activeSelf);
        Assert.False(GameObject.Find("Controls").activeSelf);
        Assert.Equal(0, Get<AudioSource>("Truck").volume);
        Assert.Equal(12500, Wheel(0).brakeTorque);
    }

    [Fact]
    public void AFlipEndsTheRunOnce()
    {
        int crashes = 0;
        Action count = () => crashes++;
        CarController.Crush += count;
        // Two ground touches raise Crush once, and the checkpoint after it brings no gameComplete.
        Assert.DoesNotContain("gameComplete", Do(ToGameplay, "touch Ground", "touch Ground", "touch Checkpoint"));
        CarController.Crush -= count;
        Assert.Equal(1, crashes);
        Assert.True(GameObject.Find("Crush").activeSelf);
        Assert.False(GameObject.Find("Complete").activeSelf);
        Assert.False(GameObject.Find("Navigation").activeSelf);
    }

    [Fact]
    public void EscapePausesUnpauseResumesAndEscapeWhilePausedQuits()
    {
        Do(ToGameplay, "speed 10", "key Escape", "frames 1");
        // z is read after the frame that acts on Escape; ten paused frames must not move the
        // truck, since bodies move only while timeScale is above 0.
        float z = GameObject.Find("Truck").transform.position.z;
        Do("frames 10");
        Assert.Equal(0, Time.timeScale);
        Assert.True(GameObject.Find("Pause").activeSelf);
        Assert.Equal(z, GameObject.Find("Truck").transform.position.z);
        Do("click GameOver Unpause", "frames 10");
        Assert.False(GameObject.Find("Pause").activeSelf);
        Assert.True(GameObject.Find("Truck").transform.position.z > z);
        Assert.Contains("Quit", Do("click GameOver Pause", "key Escape", "frames 1"));
    }

    [Fact]
    public void ReloadGoesThroughTheShorterLoaderToAFreshRunAndRateUsOpensTheStorePage()
    {
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=", Do(ToGameplay, "touch Ground", "click GameOver RateUs"));
        Do("click GameOver ReloadLevel", "frames 1");
        Assert.Equal("Loader", SceneManager.activeScene);
        Do("frames 63");
        Assert.Equal("Gameplay", SceneManager.activeScene);
        Assert.True(GameObject.Find("Controls").activeSelf);
        Assert.False(GameObject.Find("Crush").activeSelf);
    }

    [Fact]
    public void DowngradeTurnsEffectsOffInOrderAndApplyTurnsOffWhatWasSaved()
    {
        var effects = new[] { "MotionBlur", "Fisheye", "VignetteAndChromaticAberration", "NoiseAndScratches", "Bloom", "Antialiasing" };
        Do(ToGameplay);
        string Enabled() => string.Join(" ", GameObject.Find("Main Camera").GetComponents<Behaviour>().Where(b => b.enabled).Select(b => b.GetType().Name).Intersect(effects));
        // PlayerPrefs live in memory for the whole run, so these survive the reload below.
        foreach (var effect in effects) Do($"pref s_{effect} on");
        for (int i = 0; i < effects.Length; i++)
        {
            // The first five downgrades print True and the sixth False, each turning off the next
            // effect in the order added; with all off, one more still prints False.
            Assert.Equal(i < 5 ? "True" : "False", Do("downgrade").Trim());
            Assert.Equal(string.Join(" ", effects.Skip(i + 1)), Enabled());
        }
        Assert.Equal("False", Do("downgrade").Trim());
        // The reload builds a camera with all six enabled; apply, with the prefs as downgrading
        // left them plus s_Bloom set to on, leaves only Bloom.
        Do("pref s_Bloom on", "click GameOver ReloadLevel", ToGameplay, "apply");
        Assert.Equal("Bloom", Enabled());
    }
}
