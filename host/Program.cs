// The host program: the start, and the part of the engine's host that the scripts need. It builds the
// levels (Levels.cs), runs the frame loop at about 60 frames a second, takes typed commands in place of
// touches and clicks, and prints what a screen would show.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        Levels.Register();
        Engine.LoadLevel(args.Length > 0 && args[0] == "scopetest" ? Levels.ScopeTest : 0);
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            for(string line; (line = Console.ReadLine()) != null;)
                lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        Stopwatch clock = Stopwatch.StartNew();
        double last = 0, waitUntil = 0;
        bool running = true;
        while(running)
        {
            double now = clock.Elapsed.TotalSeconds;
            Engine.Step((float)(now - last), () =>
            {
                string line;
                if(now < waitUntil)
                    return;
                if(lines.TryTake(out line))
                {
                    if(line.Trim() == "quit")
                        running = false;
                    else if(line.StartsWith("wait "))
                        waitUntil = now + Number(line.Substring(5));
                    else
                        Run(line);
                }
                else if(lines.IsCompleted)
                    running = false;
            });
            last = now;
            Thread.Sleep(Math.Max(0, 16 - (int)((clock.Elapsed.TotalSeconds - now) * 1000)));
        }
        Network.Disconnect();
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// One typed command; `wait` and `quit` belong to the frame loop.
    /// </summary>
    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if(words.Length == 0)
            return;
        HostControl control = words.Length < 2 ? null : UnityEngine.Object.FindObjectsOfType<HostControl>().FirstOrDefault(c => c.gameObject.name == words[1]);
        Action action = null;
        switch(words[0])
        {
            case "screen":
                Console.Write(Screen());
                return;
            case "hold":
                Engine.HeldButtons.Add(words[1]);
                return;
            case "letgo":
                Engine.HeldButtons.Remove(words[1]);
                return;
            case "look":
                // The player turns about y; its camera tilts too.
                Transform camera = FirstPersonController.Instance.weapon.transform;
                Vector3 direction = new Vector3(Number(words[1]), Number(words[2]), Number(words[3])) - camera.position;
                FirstPersonController.Instance.transform.forward = new Vector3(direction.x, 0, direction.z);
                camera.forward = direction;
                return;
            case "click":
                if(words.Length == 4)
                    Engine.SetPointer(new Vector3(Number(words[2]), Number(words[3])));
                action = control == null ? null : control.click;
                break;
            case "press":
                action = control == null ? null : control.down;
                break;
            case "release":
                action = control == null ? null : control.up;
                break;
            case "type":
                if(control != null && control.type != null)
                    action = () => control.type(line.Substring(line.IndexOf(words[1]) + words[1].Length + 1));
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                return;
        }
        if(action == null)
            Console.WriteLine("nothing to " + words[0] + " named " + words[1]);
        else
            action();
    }

    /// <summary>
    /// Each active object, indented under its parent, with its scripts and what it shows.
    /// </summary>
    public static string Screen()
    {
        var screen = new StringBuilder();
        foreach(GameObject g in Engine.SceneObjects)
            if(g.transform.parent == null)
                Print(g, 0, screen);
        return screen.ToString();
    }

    static void Print(GameObject g, int depth, StringBuilder screen)
    {
        if(!g.activeSelf)
            return;
        screen.Append(' ', depth * 2).Append(g.name);
        foreach(Component c in Engine.Components(g))
        {
            if(c is MonoBehaviour && !(c is HostControl))
                screen.Append(" [").Append(c.GetType().Name).Append(']');
            Text text = c as Text;
            if(text != null)
                screen.AppendFormat(" text=\"{0}\"", text.text).Append(text.color.r + text.color.g + text.color.b < 3 ? " color=" + text.color : "");
            if(c is CanvasGroup)
                screen.AppendFormat(CultureInfo.InvariantCulture, " alpha={0:0.##}", ((CanvasGroup)c).alpha);
            if(c is Camera)
                screen.AppendFormat(CultureInfo.InvariantCulture, " fov={0:0.##}", ((Camera)c).fieldOfView);
            if(c is ParticleSystem && ((ParticleSystem)c).timesPlayed > 0)
                screen.Append(" played=").Append(((ParticleSystem)c).timesPlayed);
            if(c is LineRenderer && ((LineRenderer)c).positions.Length > 0)
                screen.Append(" line=").Append(string.Join(" ", ((LineRenderer)c).positions));
        }
        if(!(g.transform is RectTransform) && g.transform.position.magnitude > 0)
            screen.Append(" at ").Append(g.transform.position);
        screen.AppendLine();
        foreach(GameObject child in Engine.Children(g))
            Print(child, depth + 1, screen);
    }
}
