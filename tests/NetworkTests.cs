/*
 * Plays a two-player match across two processes. This process hosts, and a second copy of the host
 * program joins as bob through commands written to its standard input. The test reads bob's screen
 * by sending "screen" and searching everything he has printed. Until keeps stepping this engine in
 * real time so that network messages from the other process arrive.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class NetworkTests
{
    /// <summary>
    /// This process hosts as alice; a second instance of the host program joins as bob, walks away
    /// and is shot.
    /// </summary>
    [Fact]
    public void ASecondPlayerJoinsIsKilledAndBothListTheScores()
    {
        Game.Start(0);
        NetworkedPlayer prefab = Engine.Prefab("NetworkedPlayer").GetComponent<NetworkedPlayer>();
        // A 20-second round lets the scoreboard appear within Until's 30-second limit.
        prefab.GameTime = 20;
        var output = new StringBuilder();
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"));
        // A fresh working directory keeps files that bob writes by relative path, such as
        // PlayerPrefs.txt, apart from this process's files.
        start.WorkingDirectory = Directory.CreateTempSubdirectory().FullName;
        start.RedirectStandardInput = start.RedirectStandardOutput = true;
        Process bob = Process.Start(start);
        // The output handler runs on another thread, so each access to the buffer takes the lock.
        bob.OutputDataReceived += (sender, line) => { lock(output) output.AppendLine(line.Data); };
        bob.BeginOutputReadLine();
        // Bob's output arrives later, so this check is polled through Until. The buffer also holds
        // every earlier screen that bob printed.
        Func<string, bool> bobShows = text =>
        {
            bob.StandardInput.WriteLine("screen");
            lock(output) return output.ToString().Contains(text);
        };
        try
        {
            Game.Host("alice");
            // One write with embedded newlines sends bob's commands as separate lines. His map tap
            // leads to the waypoint at (10, 0, 0) that the host then waits for.
            bob.StandardInput.WriteLine("click Join\ntype name bob\nclick Connect\nwait 1\nclick Map\nwait 1.2\nclick map 400 300\nclick Confirm\nclick HUD");
            Until(() => Program.Screen().Contains("Networked Player (bob) [NetworkedPlayer]") && Program.Screen().Contains("[ProxyController] at (10, 0, 0)"));

            Game.Do("press Zoom");
            Until(() => Program.Screen().Contains("fov=10 "));
            // The shot aims at bob's position at (10, 0, 0).
            Game.Do("look 10 1 0", "click Fire");
            Assert.Contains("You killed bob", Program.Screen());
            Assert.Contains("Blood Spill(Clone) at (10, 0, 0)", Program.Screen());
            Until(() => bobShows("Spectating alice") && bobShows("BloodSplatter [BloodSplatter]"));

            Until(() => Program.Screen().Contains("[ScoreBoardRow]"));
            // The pattern wants alice's row with 1 kill and 0 deaths before bob's row with 0 and
            // 1. [^\n]* stays on one line, and [\s\S]* spans the lines between the two rows.
            string rows = "Name text=\"alice\"[^\n]*\n *Kills text=\"1\"[^\n]*\n *Deaths text=\"0\"[\\s\\S]*Name text=\"bob\"[^\n]*\n *Kills text=\"0\"[^\n]*\n *Deaths text=\"1\"";
            Assert.Matches(rows, Program.Screen());
            Until(() => bobShows("[ScoreBoardRow]"));
            lock(output) Assert.Matches(rows, output.ToString());
        }
        finally
        {
            prefab.GameTime = 300;
            bob.Kill(true);
        }
    }

    /// <summary>
    /// Steps the frame loop in real time, so that the other instance's messages come in, until the
    /// condition holds.
    /// </summary>
    static void Until(Func<bool> condition)
    {
        // The condition is tested before each batch. A batch is 15 frames with a 16 ms sleep after
        // each, about a quarter of a second, and the test fails once 30 seconds have passed.
        Stopwatch clock = Stopwatch.StartNew();
        while(!condition())
        {
            Assert.True(clock.Elapsed.TotalSeconds < 30, "timed out");
            for(int frame = 0; frame < 15; frame++)
            {
                Engine.Step(1 / 60f);
                Thread.Sleep(16);
            }
        }
    }
}
