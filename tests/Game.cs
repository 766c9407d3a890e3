using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine and the scripts keep static state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the levels through host/ and steps the frame loop on game time.
/// </summary>
public static class Game
{
    static Game()
    {
        Levels.Register();
    }

    public static void Start(int level, string name = null)
    {
        Network.Disconnect();
        NetworkedPlayerData.LocalPlayerName = name;
        Engine.LoadLevel(level);
        Frames(0);
    }

    public static void Frames(float seconds)
    {
        for(float t = 0; t <= seconds; t += 1 / 60f)
            Engine.Step(1 / 60f);
    }

    /// <summary>
    /// Runs the typed commands a frame apart and returns what they printed.
    /// </summary>
    public static string Do(params string[] commands)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            foreach(string command in commands)
            {
                Program.Run(command);
                Frames(0);
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>
    /// Hosts a game as the named player and plays its first frames.
    /// </summary>
    public static void Host(string name)
    {
        Start(0);
        Do("click Host", "type name " + name, "click Start");
        Frames(0.1f);
    }
}
