/*
 * Tests that drive a level with typed commands through the Game helpers, then check the text dump
 * from Program.Screen() and the console output that Game.Do returns. Frames advances game time, so
 * a wait such as Frames(1.1f) lets fades and movement finish before the assertion. One test
 * shortens the round by changing the shared NetworkedPlayer prefab and restores it in a finally
 * block, because later tests load the same prefab.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void TheMapWalksThePlayerToAConfirmedTap()
    {
        Game.Host("alice");
        Game.Do("click Map");
        // Waits just over a second so the map canvas group can reach alpha 1 before it is checked.
        Game.Frames(1.1f);
        Assert.Contains("MapCanvas", Program.Screen());
        Assert.Equal(1f, Object.FindObjectOfType<UIManager>().mapCanvas.GetComponent<CanvasGroup>().alpha);

        // The tap at 700 300 must not offer Confirm. Only the tap at 400 300 prints a line and
        // offers it.
        Game.Do("click map 700 300");
        Assert.DoesNotContain("Confirm", Program.Screen());
        Game.Do("click map 400 300");
        Assert.Contains("line=(300, 300, 0)", Program.Screen());
        // Confirming returns the played sound, places the waypoint and clears both the line and
        // the Confirm button.
        Assert.Contains("sound: path confirm", Game.Do("click Confirm"));
        string screen = Program.Screen();
        Assert.Contains("WayPoint [WayPoint] at (10, 0, 0)", screen);
        Assert.DoesNotContain("line=", screen);
        Assert.DoesNotContain("Confirm", screen);

        // Three seconds give the player time to walk to the waypoint at (10, 0, 0).
        Game.Frames(3);
        Assert.Contains("FirstPersonController(Clone) [FirstPersonController] at (10, 0, 0)", Program.Screen());
        Game.Do("click HUD");
        Game.Frames(1.1f);
        Assert.Contains("HUD alpha=1", Program.Screen());
    }

    [Fact]
    public void HoldingZoomNarrowsTheViewAndOffersFire()
    {
        Game.Host("alice");
        // Sounds are printed to the console, so they are read from the output of Do rather than
        // from the screen.
        Assert.Contains("sound: zoom in", Game.Do("press Zoom"));
        Game.Frames(1);
        string screen = Program.Screen();
        // The trailing space keeps "fov=10" from also matching a longer number such as 100.
        Assert.Contains("Camera fov=10 ", screen);
        Assert.Contains("Scope alpha=1 [ScopeHUD]", screen);
        Assert.Contains("Fire [FireButton]", screen);
        // The indent and newline match only the Map button's own line, so MapCanvas cannot satisfy
        // the check.
        Assert.DoesNotContain("    Map\n", screen);

        Assert.Contains("sound: zoom out", Game.Do("release Zoom"));
        Game.Frames(1);
        screen = Program.Screen();
        Assert.Contains("Camera fov=60 ", screen);
        Assert.Contains("    Map\n", screen);
        Assert.DoesNotContain("Fire [FireButton]", screen);
    }

    [Fact]
    public void AShotAtTheWallLeavesAHoleAndOneAtTheSkyNone()
    {
        // An effect of an earlier level, whose holder goes with that level.
        Game.Start(0);
        // The later check expects a BulletHole right under the FX Holder line, so this blood must
        // not be left there after the level reloads.
        ResourceHelper.SpawnBlood(Vector3.zero);
        Game.Host("alice");
        Game.Do("press Zoom", "look 10 1.6 20", "click Fire");
        string screen = Program.Screen();
        Assert.Contains("FX Holder\n  BulletHole(Clone) at (9.75, 1.6, 19.49)", screen);
        Assert.Contains("played=1", screen);
        Assert.Contains("Tracer [FireLine]", screen);

        // A shot aimed at the sky still counts as played, but the single-match check shows it adds
        // no second hole.
        Game.Do("look 0 50 20", "click Fire");
        Assert.Contains("played=2", Program.Screen());
        Assert.Single(Regex.Matches(Program.Screen(), "BulletHole"));
    }

    [Fact]
    public void TheRoundEndsInTheScoresOfThatRoundOnly()
    {
        Game.Start(0);
        NetworkedPlayer prefab = Engine.Prefab("NetworkedPlayer").GetComponent<NetworkedPlayer>();
        // A two-second round ends within the 2.1 seconds waited below. The finally block puts back
        // the value of 300.
        prefab.GameTime = 2;
        try
        {
            // The second round must also show exactly one row, so scores from the first round must
            // not carry over.
            for(int round = 0; round < 2; round++)
            {
                Game.Host("dave");
                Game.Frames(2.1f);
                Assert.Single(Regex.Matches(Program.Screen(), @"\[ScoreBoardRow\]"));
                Assert.Contains("Name text=\"dave\"", Program.Screen());
                Game.Do("click Exit");
                Assert.False(Network.isServer);
                Assert.Contains("MainPanel", Program.Screen());
            }
        }
        finally
        {
            prefab.GameTime = 300;
        }
    }

    [Fact]
    public void TheScopeTestSceneZoomsWhileFire1IsHeld()
    {
        Game.Start(Levels.ScopeTest);
        Game.Do("hold Fire1");
        Game.Frames(1);
        Assert.Contains("fov=10 ", Program.Screen());
        Game.Do("letgo Fire1");
        Game.Frames(1);
        Assert.Contains("fov=60 ", Program.Screen());
    }
}
