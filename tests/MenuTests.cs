/*
 * Tests the main menu's panel switching, the rules for player names and the start of a hosted
 * game. Each test restarts at level 0 through Game and reads the screen dump and the printed
 * sounds.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void HostAndJoinOpenTheirPanelsAndBackReturns()
    {
        Game.Start(0);
        Assert.Contains("MainPanel", Program.Screen());
        Assert.DoesNotContain("HostPanel", Program.Screen());

        Assert.Contains("sound: ui click", Game.Do("click Host"));
        Assert.Contains("HostPanel", Program.Screen());
        Assert.DoesNotContain("MainPanel", Program.Screen());

        Game.Do("click Back", "click Join");
        Assert.Contains("JoinPanel", Program.Screen());
        Assert.Contains("sound: ui click", Game.Do("click Back"));
        Assert.Contains("MainPanel", Program.Screen());
        Assert.DoesNotContain("JoinPanel", Program.Screen());
    }

    [Fact]
    public void AShortNameIsRefusedAndAGoodOneIsSavedForTheNextStart()
    {
        // Starting without a saved prefs file lets the test show that the file appears only once a
        // name is accepted.
        File.Delete("PlayerPrefs.txt");
        Game.Start(0);
        // The name " ab " is refused: no server starts, nothing is saved and the host panel stays
        // open.
        Game.Do("click Host", "type name  ab ", "click Start");
        Assert.False(Network.isServer);
        Assert.False(File.Exists("PlayerPrefs.txt"));
        Assert.Contains("HostPanel", Program.Screen());

        Game.Do("type name bob", "click Start");
        Assert.True(Network.isServer);
        Assert.Contains("PlayerName=bob", File.ReadAllText("PlayerPrefs.txt"));

        // Game.Start clears LocalPlayerName, so "bob" here can only come from the saved prefs.
        Game.Start(0);
        Assert.Equal("bob", NetworkedPlayerData.LocalPlayerName);
        Assert.Contains("name text=\"bob\"", Game.Do("click Join", "screen"));
    }

    [Fact]
    public void HostingShowsTheOwnPlayerTheServerAndTheCountdown()
    {
        Game.Host("carol");
        // About 2.1 seconds of play, counting the 0.1 s in Host, take the 300-second countdown
        // from 05:00 to 04:58.
        Game.Frames(2);
        string screen = Program.Screen();
        Assert.Contains("Networked Player (carol) [NetworkedPlayer]", screen);
        Assert.Contains("[FirstPersonController]", screen);
        Assert.Contains("[NetworkServer]", screen);
        Assert.Contains("Time text=\"04:58\"", screen);

        Game.Start(1);
        Assert.Contains("MainPanel", Program.Screen());
    }
}
