/*
 * Drives each kit piece inside the fresh scene that GameTest builds, then checks the order of
 * callbacks, the captured console text or component state. Engine time only moves through
 * Host.Wait and Host.Frame, so each expected list depends on how far time was advanced before the
 * assertion. Log() empties the captured output, so a call placed before an action keeps earlier
 * text out of the next check. Events, timed calls, the logger, contact relays, the FPS label,
 * camera follow, view setup and audio each get their own test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.Src;
using App.Src.Views.UI;
using Kit.Editor;
using Kit.Utils;
using Kit.View;
using Kit.XDebug;
using Logic;
using Logic.Components;
using Logic.Components.Event;
using ProtoBuf;
using Script.Kit.Utils;
using UnityEngine;
using Xunit;

/// <summary>The kit's parts, each started by a caller's call or by adding the component.</summary>
public class KitTest : GameTest
{
    /// <summary>
    /// Smallest message type for the proto bus; it has no extension object.
    /// </summary>
    private class ProtoA : IExtensible
    {
        public IExtension GetExtensionObject(bool createIfMissing) => null;
    }

    /// <summary>
    /// Subclass used to show that a listener registered for ProtoA does not receive ProtoB; the bus
    /// reports it as dropped instead.
    /// </summary>
    private class ProtoB : ProtoA
    {
    }

    /// <summary>
    /// Records lifecycle hooks: OnCreate runs during construction, OnStart only after Start() is
    /// called.
    /// </summary>
    private class CountingService : XService
    {
        public readonly List<string> Calls = new List<string>();

        protected override void OnCreate() => Calls.Add("create");

        protected override void OnStart() => Calls.Add("start");
    }

    [Fact]
    public void EventsRunListenersAndMainListenersOnTheEngineThread()
    {
        var seen = new List<string>();
        var score = new Event<int>("score");
        System.Action<int> main = v => seen.Add("main " + v + " " + Ln.IsInMainThread());
        score.AddListener(v => seen.Add("listener " + v));
        score.AddMainListener(main);
        // The second add of the same delegate gives no second call, as the single "main 3" entry
        // shows.
        score.AddMainListener(main);
        // On the engine thread, main listeners run first and immediately, before plain listeners.
        score.Dispatch(3);
        Assert.Equal(new[] { "main 3 True", "listener 3" }, seen);
        seen.Clear();
        // Dispatched from another thread, plain listeners run at once, but the main listener waits
        // for the next engine frame and then reports that it is on the main thread.
        var other = new System.Threading.Thread(() => score.Dispatch(4));
        other.Start();
        other.Join();
        Assert.Equal(new[] { "listener 4" }, seen);
        Host.Frame(1f / 60);
        Assert.Equal(new[] { "listener 4", "main 4 True" }, seen);

        seen.Clear();
        var tick = new Logic.Components.Event.Event("tick");
        tick.AddListener(() => seen.Add("tick"));
        tick.AddMainListener(() => seen.Add("main tick"));
        tick.Dispatch();
        var pair = new Event<int, string>("pair");
        pair.AddListener((a, b) => seen.Add(a + b));
        pair.AddMainListener((a, b) => seen.Add("main " + a + b));
        pair.Dispatch(1, "a");
        var triple = new Event<int, string, bool>("triple");
        triple.AddListener((a, b, c) => seen.Add(a + b + c));
        triple.AddMainListener((a, b, c) => seen.Add("main " + a + b + c));
        // Removing null leaves the registered main listener in place and throws nothing.
        triple.RemoveMainListener(null);
        triple.Dispatch(2, "b", true);
        // The zero-, two- and three-argument events keep the same main-first order.
        Assert.Equal(new[] { "main tick", "tick", "main 1a", "1a", "main 2bTrue", "2bTrue" }, seen);

        var bus = new ProtoEventBus();
        var got = new List<ProtoA>();
        bus.AddListener<ProtoA>(got.Add);
        var proto = new ProtoA();
        bus.NotityProto(proto);
        // Clears the log so the check below sees only the output from the ProtoB send.
        Log();
        bus.NotityProto(new ProtoB());
        Assert.Equal(new[] { proto }, got);
        Assert.Contains("drop proto for no listener", Log());

        var service = new CountingService();
        Assert.Equal(new[] { "create" }, service.Calls);
        service.Start();
        Assert.Equal(new[] { "create", "start" }, service.Calls);
    }

    [Fact]
    public void TimedCallsRunOnEngineTimeUntilDisposed()
    {
        var calls = new List<string>();
        // Trace: the repeat fires at 200 and 400 ms, so after 450 ms the 500 ms delay has not run
        // yet.
        Ln.DelayCall(() => calls.Add("delay"), 500);
        // Disposing before the due time cancels the call, so "cancelled" never appears.
        Ln.DelayCall(() => calls.Add("cancelled"), 100).Dispose();
        var repeat = Ln.RepeadCall(() => calls.Add("repeat"), 200);
        Host.Wait(0.45f);
        Assert.Equal(new[] { "repeat", "repeat" }, calls);
        // At 550 ms the delay fires; the next repeat is not due until 600 ms.
        Host.Wait(0.1f);
        Assert.Equal(new[] { "repeat", "repeat", "delay" }, calls);
        repeat.Dispose();
        calls.Clear();
        var view = new GameObject("view").AddComponent<View>();
        // View timers: repeats at 0.25 and 0.5 s with the async call at 0.3 s in between, giving
        // the three entries after 0.55 s.
        view.AsyncRun(() => calls.Add("async"), 0.3f);
        var views = view.RepeadRun(() => calls.Add("view repeat"), 0.25f);
        Host.Wait(0.55f);
        Assert.Equal(new[] { "view repeat", "async", "view repeat" }, calls);
        views.Dispose();
        // Called on the main thread, it runs at once; the check follows without advancing a frame.
        Ln.CallInMainThread(() => calls.Add("main"));
        Assert.Equal("main", calls.Last());

        Log();
        Ln.TraceBegin("load");
        // The repeated begin warns about the name and does not start a second trace, so the second
        // end reports the name as missing.
        Ln.TraceBegin("load");
        Ln.TraceEnd("load");
        Ln.TraceEnd("load");
        var log = Log();
        Assert.Contains("use same name:load", log);
        Assert.Contains("trace load exec duration", log);
        Assert.Contains("not get name:load", log);
        // Each byte is printed in decimal followed by a space; the second argument limits output
        // to that many leading bytes.
        Assert.Equal("1 255 ", Ln.GetBytesString(new byte[] { 1, 255 }));
        Assert.Equal("1 ", Ln.GetBytesString(new byte[] { 1, 255 }, 1));
    }

    [Fact]
    public void XLoggerPrintsOnTheChannelAndAppendsToTheDatedFile()
    {
        // Arguments are applied as a format string; without a developer argument the "[zenlevio]"
        // tag is used.
        XLogger.Debug("hello {0}", 1);
        XLogger.Warning(Developer.GalreVel, "careful");
        // The exception message is appended after " Ex:".
        XLogger.Error("broken", new IOException("disk"));
        var log = Log();
        Assert.Contains("[zenlevio] hello 1", log);
        Assert.Contains("Warning: [galrevel] careful", log);
        Assert.Contains("Error: [zenlevio] broken Ex:disk", log);

        // After this call, entries are also appended to prefix + date (yyyy_MM_dd) + ".txt" under
        // PERSISTENT_DATA_PATH.
        XLogger.SetLogFile("log_");
        XLogger.Debug("to the file");
        var path = Path.Combine(DataPath, "log_" + System.DateTime.Now.ToString("yyyy_MM_dd") + ".txt");
        // Opened with shared read-write access so it can be read while the logger may still hold
        // its writer.
        using var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
        var text = reader.ReadToEnd();
        // Each file entry is followed by a stack trace that starts at the logger call and reaches
        // the calling test.
        Assert.Contains("[zenlevio] to the file" + System.Environment.NewLine + "Kit.XDebug.XLogger.Debug", text);
        Assert.Contains("KitTest.XLoggerPrintsOnTheChannelAndAppendsToTheDatedFile (at ", text);
    }

    [Fact]
    public void ContactRelaysPassEveryContactAndTheOtherTagsListener()
    {
        var relay = new GameObject("relay", typeof(BoxCollider), typeof(TriggerEventDispatcher),
            typeof(ColliderEventDispatcher), typeof(Trigger2DEventDispatcher), typeof(Collider2D));
        var edge = new GameObject("edge", typeof(BoxCollider)) { tag = "RoadEdge" };
        // Untagged, so only the unfiltered listeners see this contact.
        new GameObject("plain", typeof(BoxCollider));
        var seen = new List<string>();
        var trigger = relay.GetComponent<TriggerEventDispatcher>();
        trigger.OnEnter += c => seen.Add("enter " + c.name);
        trigger.OnStay += c => seen.Add("stay " + c.name);
        trigger.OnExit += c => seen.Add("exit " + c.name);
        // FilterTag returns the same dispatcher for the same tag, so listeners added in separate
        // places share one relay.
        var edges = trigger.FilterTag("RoadEdge");
        Assert.Same(edges, trigger.FilterTag("RoadEdge"));
        edges.OnEnter += c => seen.Add("edge enter");
        edges.OnStay += c => seen.Add("edge stay");
        edges.OnExit += c => seen.Add("edge exit");
        var collider = relay.GetComponent<ColliderEventDispatcher>();
        collider.OnEnter += c => seen.Add("hit " + c.gameObject.name);
        collider.OnStay += c => seen.Add("hit stay");
        collider.OnExit += c => seen.Add("hit exit");
        var hits = collider.FilterTag("RoadEdge");
        hits.OnEnter += c => seen.Add("edge hit");
        hits.OnStay += c => seen.Add("edge hit stay");
        hits.OnExit += c => seen.Add("edge hit exit");

        Assert.True(Host.Touch("relay", "edge"));
        Assert.True(Host.Touch("relay", "plain"));
        var edgeCollider = edge.GetComponent<Collider>();
        relay.SendMessage("OnTriggerStay", edgeCollider);
        relay.SendMessage("OnTriggerExit", edgeCollider);
        relay.SendMessage("OnCollisionStay", new Collision(edgeCollider));
        relay.SendMessage("OnCollisionExit", new Collision(edgeCollider));
        // For each contact, trigger listeners run before collision listeners, and each general
        // listener runs before its tag filter.
        Assert.Equal(new[]
        {
            "enter edge", "edge enter", "hit edge", "edge hit", "enter plain", "hit plain",
            "stay edge", "edge stay", "exit edge", "edge exit", "hit stay", "edge hit stay", "hit exit", "edge hit exit"
        }, seen);

        seen.Clear();
        var trigger2D = relay.GetComponent<Trigger2DEventDispatcher>();
        trigger2D.OnEnter += c => seen.Add("2d enter");
        trigger2D.OnStay += c => seen.Add("2d stay");
        trigger2D.OnExit += c => seen.Add("2d exit");
        // The 2D relay passes enter, stay and exit with no tag filtering involved.
        var other2D = new GameObject("other", typeof(Collider2D)).GetComponent<Collider2D>();
        relay.SendMessage("OnTriggerEnter2D", other2D);
        relay.SendMessage("OnTriggerStay2D", other2D);
        relay.SendMessage("OnTriggerExit2D", other2D);
        Assert.Equal(new[] { "2d enter", "2d stay", "2d exit" }, seen);
    }

    [Fact]
    public void FpsShowLabelsTheFramesPerSecondNearTheTopCentre()
    {
        new GameObject("fps", typeof(FpsShow));
        Host.Wait(0.2f);
        // Before a full second has passed the label shows 0, drawn at (320, 0).
        Assert.Contains("GUI \"FPS:0\" at (320, 0)", Show("fps"));
        Host.Wait(1);
        Assert.Matches("GUI \"FPS:(59|60)\" at \\(320, 0\\)", Show("fps"));
        // 40 frames of 1/30 s cover about 1.33 s, so the count settles at 29 or 30.
        for (var i = 0; i < 40; i++)
        {
            Host.Frame(1f / 30);
        }
        Assert.Matches("GUI \"FPS:(29|30)\"", Show("fps"));
    }

    [Fact]
    public void CameraFollowKeepsTheCameraInTheBox()
    {
        var target = new GameObject("target").AddComponent<CameraFollow>();
        target.Left = 2;
        target.Right = 2;
        target.Top = 1;
        target.Bottom = 1;
        target.transform.position = new Vector3(10, 0, 0);
        Camera.main.transform.position = new Vector3(5, 0.5f, -10);
        // Trace: target x 10 with a 2-unit margin pulls camera x from 5 to 8; y 0.5 is already
        // within 1 of target y 0, and z stays at -10.
        Host.Frame(1f / 60);
        Assert.Equal(new Vector3(8, 0.5f, -10), Camera.main.transform.position);
        // The target jumps to (0, -5): camera x moves to 0 + 2 and y to -5 + 1, each only as far
        // as the box edge.
        target.transform.position = new Vector3(0, -5, 0);
        Host.Frame(1f / 60);
        Assert.Equal(new Vector3(2, -4, -10), Camera.main.transform.position);
    }

    [Fact]
    public void ViewSetupBindsAndStartsTheViewOnItsObject()
    {
        var guide = (GameObject)Object.Instantiate(Resources.Load("UI/GuideUI"));
        // Components are added while the object is inactive so ViewSetup acts only when it is
        // activated below.
        guide.SetActive(false);
        var view = guide.AddComponent<GuideUI>();
        view.enabled = false;
        guide.AddComponent<ViewSetup>();
        guide.SetActive(true);
        // Fields are bound as soon as the object is activated, but the view is registered with
        // ViewManager only after the next frame.
        Assert.NotNull(view.KonwBtn);
        Assert.Null(ViewManager.Instance.GetView<GuideUI>());
        Host.Frame(1f / 60);
        Assert.Same(view, ViewManager.Instance.GetView<GuideUI>());
    }

    /// <summary>
    /// Counts "AudioSource" occurrences in the dump: n matches split the text into n + 1 pieces.
    /// </summary>
    private static int Sources() => Show("AudioManager").Split("AudioSource").Length - 1;

    [Fact]
    public void AudioHelpersPlayOnceAtAPointAndKeepThreeIdleSources()
    {
        var speaker = new GameObject("speaker");
        // Adds an AudioSource to the given object and plays the clip; the clip has ended within
        // 0.6 s.
        AudioUtils.PlayOne(speaker, "Audio/GetCoin");
        Assert.Contains("AudioSource plays GetCoin", Log());
        Assert.True(speaker.GetComponent<AudioSource>().isPlaying);
        Host.Wait(0.6f);
        Assert.False(speaker.GetComponent<AudioSource>().isPlaying);

        AudioManager.Instance.Play3dSound(Res.AudioGetCar, new Vector3(1, 2, 3));
        Assert.Contains("PlayClipAtPoint GetCar at (1.00, 2.00, 3.00)", Log());
        // Five overlapping plays raise the source count to 6; after the clips end it falls back to
        // 4.
        for (var i = 0; i < 5; i++)
        {
            AudioManager.Instance.PlaySound(Res.AudioGetCoin);
        }
        Assert.Equal(6, Sources());
        Host.Wait(0.6f);
        Assert.Equal(4, Sources());
        var played = false;
        // An idle source is reused, so the count stays at 4, and the callback runs once the clip
        // has finished.
        AudioManager.Instance.PlaySound(Res.AudioGetCoin, () => played = true);
        Assert.Equal(4, Sources());
        Host.Wait(0.6f);
        Assert.True(played);
    }
}
