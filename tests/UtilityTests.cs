/*
 * Checks small QuaviTro utilities one by one in a fresh world: the scene loader, the SShot
 * capture, trigger logging, OuyaEverywhereDeviceManager under InControl, event-data text and
 * object names, and random points on a disc.
 */
using System;
using System.Linq;
using System.Text;
using InControl;
using QuaviTro;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class UtilityTests : WorldTest
{
    [Fact]
    public void SceneLoaderLoadsOnceAdditiveThenSingle()
    {
        int builds = 0;
        Host.RegisterScene("Play", () => builds++);
        Host.RegisterScene("Menu", null);
        var first = Host.Add<SceneLoader>(new GameObject("Loader"));
        Host.Frame();
        Host.Add<SceneLoader>(new GameObject("Loader2"));
        // A second loader with default fields must not build Play again, and the first loader is
        // still alive.
        Host.Frame();
        Assert.Equal(1, builds);
        Assert.True(first);

        Host.Add<SceneLoader>(new GameObject("Loader3"), ("SceneName", "Menu"), ("LoadAdditive", false));
        Host.Frame();
        // Loading Menu without LoadAdditive replaces the scenes, which destroys the first loader
        // and unloads Play.
        Assert.False(first);
        Assert.False(SceneManager.GetSceneByName("Play").IsValid());
        Assert.True(SceneManager.GetSceneByName("Menu").isLoaded);
    }

    [Fact]
    public void SShotCapturesOnLeftClickOnly()
    {
        Host.Add<SShot>(new GameObject("SShot"));
        // A right click (button 1) must not capture; a left click saves Screenshot.png at
        // supersize 2.
        Host.ClickMouse(1, Vector2.zero);
        Host.Frame();
        Assert.Equal(0, ScreenCapture.Count);
        Host.ClickMouse(0, new Vector2(10f, 20f));
        Host.Frame();
        Assert.Equal(("Screenshot.png", 2, 1), (ScreenCapture.LastFile, ScreenCapture.LastSuperSize, ScreenCapture.Count));
    }

    [Fact]
    public void DebugTriggersLogsEnterAndExitAndStayOnlyWithLogStay()
    {
        var zone = new GameObject("Zone");
        zone.AddComponent<SphereCollider>().isTrigger = true;
        zone.GetComponent<SphereCollider>().radius = 1f;
        Host.Add<DebugTriggers>(zone);
        var ship = new GameObject("Ship");
        ship.transform.position = new Vector3(-3f, 0f, 0f);
        ship.AddComponent<SphereCollider>();
        // Starting 3 units left of a radius-1 trigger and moving at 60 units a second, the ship
        // passes through it within the five frames.
        ship.AddComponent<Rigidbody>().velocity = new Vector3(60f, 0f, 0f);
        Host.Add<DebugTriggers>(ship, ("LogStay", true));
        Host.Frames(5);

        // Only the ship has LogStay, so the zone logs just enter and exit while the ship also logs
        // two stays.
        Assert.Equal(new[] { "Zone.OnTriggerEnter(Ship)", "Zone.OnTriggerExit(Ship)" },
            Host.Logs.Where(l => l.StartsWith("Zone")));
        Assert.Equal(new[] { "Ship.OnTriggerEnter(Zone)", "Ship.OnTriggerStay(Zone)", "Ship.OnTriggerStay(Zone)",
            "Ship.OnTriggerExit(Zone)" }, Host.Logs.Where(l => l.StartsWith("Ship")));
    }

    [Fact]
    public void OuyaManagerAttachesAndDetachesAsPadsComeAndGo()
    {
        var manager = InputManager.AddDeviceManager<OuyaEverywhereDeviceManager>();
        // The second managed pad reports as OUYA Controller 2 once connected; two frames are
        // stepped before it shows in InputManager.Devices.
        var pad = (OuyaEverywhereDevice)manager.ManagedDevices[1];
        pad.IsConnected = true;
        Host.Frames(2);
        Assert.Equal(new[] { "OUYA Controller 2" }, InputManager.Devices.Select(d => d.Name));
        pad.IsConnected = false;
        Host.Frame();
        Assert.Empty(InputManager.Devices);
    }

    [Fact]
    public void EventDataSafeNameAndDisc()
    {
        var button = new GameObject("Button");
        var sb = new StringBuilder();
        UEventUtils.AppendEventData(sb, new PointerEventData(null) { pointerEnter = button, position = new Vector2(1f, 2f) });
        var lines = sb.ToString().Split(Environment.NewLine);
        Assert.Equal(new[] { "<b>pointerEnter:</b>Button", "<b>pointerDrag:</b>null", "<b>position:</b>" + new Vector2(1f, 2f) },
            lines.Take(3));
        Assert.Equal(new[] { "<b>pointerCurrentRaycast:</b>", "Name: null" }, lines.Skip(4).Take(2));

        Assert.Equal("Button", UObjectUtils.SafeName(button));
        Object.Destroy(button);
        // Destroy takes effect at the end of the frame, after which SafeName gives "null" both for
        // the object and for its transform cast to Object.
        Host.Frame();
        Assert.Equal("null", UObjectUtils.SafeName(button));
        Assert.Equal("null", UObjectUtils.SafeName((Object)button.transform));

        for (int i = 0; i < 100; i++)
        {
            // On_Disc(2, 5) must give lengths between 2 and 5, within a small float tolerance.
            Assert.InRange(Rand.On_Disc(2f, 5f).magnitude, 1.9999f, 5.0001f);
        }
    }
}
