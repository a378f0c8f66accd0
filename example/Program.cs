/*
 * Runs the app headless: it makes a per-user data folder, hands it to EngineHost.Reset, registers
 * the scene builders and loads the "Loading" scene. A background thread copies standard-input
 * lines into a blocking queue. The main loop takes at most one line per pass, and only once any
 * delay asked for by the previous event has run out; it echoes the line and hands it to Event.
 * Every pass then steps the engine one frame and sleeps about that frame's length. The loop ends
 * on "quit", or once input is closed, the queue is empty and no wait is pending.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using Vuforia;

// Unity's part: start at "Loading", run frames at real-time pace, and read the host's events from standard input.
public static class Program
{
    public static void Main()
    {
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DorriRo");
        Directory.CreateDirectory(data);
        EngineHost.Reset(data);
        Scenes.Register();
        Application.LoadLevel("Loading");

        var lines = new BlockingCollection<string>();
        // Console.ReadLine blocks, so it runs off the main thread and frames keep going while the
        // host is silent; CompleteAdding at end of input lets the loop see IsCompleted, and
        // IsBackground keeps this thread from holding the process open after Main returns.
        new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();

        float until = 0;
        while (true)
        {
            // A pending wait holds lines back: after "wait 1.5" at Time.time 10, until is 11.5, so
            // later lines stay queued while frames still run; every other event returns 0.
            if (Time.time >= until && lines.TryTake(out string line))
            {
                // Only the first word is split off: "pinch 10 40" gives cmd "pinch" and arg "10
                // 40", and a blank line gives two empty strings, which Event reports as unknown.
                string[] a = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                string cmd = a.Length > 0 ? a[0] : "", arg = a.Length > 1 ? a[1] : "";
                if (cmd == "quit") break;
                Console.WriteLine("> " + line);
                until = Time.time + Event(cmd, arg);
            }
            else if (Time.time >= until && lines.IsCompleted) break;
            EngineHost.Frame();
            // The pause is the frame's delta in whole milliseconds, truncated: a deltaTime of
            // 0.0167 s sleeps 16 ms.
            Thread.Sleep((int)(Time.deltaTime * 1000));
        }
    }

    // Runs one host event; answers how many seconds to let pass before the next one.
    static float Event(string cmd, string arg)
    {
        // Every command looks its argument up as an object name, though only click and tap use the
        // result.
        GameObject go = GameObject.Find(arg);
        switch (cmd)
        {
            // Parsed with the invariant culture, so "0.5" reads the same on every machine; a
            // non-number throws out of Main.
            case "wait": return float.Parse(arg, CultureInfo.InvariantCulture);
            case "click": if (go) UICamera.Click(go); else Console.WriteLine("no active object " + arg); break;
            case "tap": if (go) EasyTouch.Tap(go); else Console.WriteLine("no active object " + arg); break;
            case "track": VuforiaHost.Track(arg); break;
            case "lose": VuforiaHost.Lose(arg); break;
            case "drag": EngineHost.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(Number(arg), 0) }); break;
            // Needs two numbers, "start end": finger 0 stays at x 0 while finger 1 begins at start
            // and then moves to end.
            case "pinch":
                string[] ab = arg.Split(' ');
                EngineHost.SetTouches(Finger(0, 0, TouchPhase.Stationary), Finger(1, Number(ab[0]), TouchPhase.Began));
                // The extra frame lets scripts see the Began touches before the Moved ones.
                EngineHost.Frame();
                EngineHost.SetTouches(Finger(0, 0, TouchPhase.Stationary), Finger(1, Number(ab[1]), TouchPhase.Moved));
                break;
            case "back": EngineHost.KeyUp(KeyCode.Escape); break;
            case "pause": EngineHost.Pause(true); break;
            case "resume": EngineHost.Pause(false); break;
            case "screen": foreach (GameObject root in EngineHost.Roots) Print(root.transform, ""); break;
            default: Console.WriteLine("unknown event: " + cmd); break;
        }
        return 0;
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static Touch Finger(int id, float x, TouchPhase phase)
    {
        return new Touch { fingerId = id, position = new Vector2(x, 0), phase = phase };
    }

    static void Print(Transform t, string indent)
    {
        // An inactive object is skipped together with all its children, since the recursion below
        // is never reached.
        if (!t.gameObject.activeSelf) return;
        string line = indent + t.name.Replace("\t", "<tab>") + "  pos" + t.localPosition + " scale" + t.localScale + " rot" + t.localEulerAngles;
        UILabel label = t.GetComponent<UILabel>();
        if (label) line += "  label \"" + label.text + "\"";
        Renderer r = t.GetComponent<Renderer>();
        if (r && r.material.mainTexture != null) line += "  texture " + r.material.mainTexture.width + "x" + r.material.mainTexture.height;
        UITexture tex = t.GetComponent<UITexture>();
        if (tex && tex.mainTexture != null) line += "  texture " + tex.mainTexture.name;
        Console.WriteLine(line);
        for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), indent + "  ");
    }
}
