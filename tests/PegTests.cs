/*
 * Builds peg scenes from board text through Scenes.Pegs and checks the board, the launcher, balls
 * hitting pegs, and how pegs and balls are removed. Most tests run one frame before acting and
 * then count frames to pin down when an object changes or is destroyed, comparing destroyed
 * objects with null. The death message is caught by wrapping frames in Logged.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PegTests : EngineTest
{
    [Fact]
    public void TheBoardTextBecomesACentredGridOfPegs()
    {
        // Each 'o' must give a peg with 1 hit point and the 'x' one with 3, blank cells give none,
        // and the seven pegs are listed in the order they appear in the text.
        PegScene s = Scenes.Pegs("o,o,o\n ,x, \no,o,o\n");
        Engine.Frame();
        Vector3[] expected =
        {
            new Vector3(-1.5f, 1.5f, 0), new Vector3(-0.5f, 1.5f, 0), new Vector3(0.5f, 1.5f, 0),
            new Vector3(0.5f, 0.5f, 0),
            new Vector3(-1.5f, -0.5f, 0), new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0),
        };
        Assert.Equal(expected.Length, s.World.pegs.Count);
        for (int i = 0; i < expected.Length; i++) Near(expected[i], s.World.pegs[i].transform.position);
        Assert.Equal(new[] { 1, 1, 1, 3, 1, 1, 1 }, s.World.pegs.Select(p => p.hitPoints));
    }

    [Fact]
    public void TheLauncherTurnsChargesAndFiresACopyOfTheBall()
    {
        PegScene s = Scenes.Pegs(" ");
        Engine.Frame();
        // A 30 in Mouse X for one frame must turn the launcher 30 degrees about z.
        Input.SetAxis("Mouse X", 30);
        Engine.Frame();
        Input.SetAxis("Mouse X", 0);
        Assert.Equal(30, s.Launcher.transform.eulerAngles.z, 3);

        // Holding Mouse0 for 250 frames and then releasing must fire one copy of the ball at
        // launchPoint, moving from the launcher toward launchPoint at launchForce, with 200
        // particles from the shoot effect; only the copy may be found, and the prototype must stay
        // inactive.
        Input.Press(KeyCode.Mouse0);
        Frames(250);
        Input.Release(KeyCode.Mouse0);
        Engine.Frame();
        Ball ball = Assert.Single(Object.FindObjectsOfType<Ball>());
        Vector3 launchPoint = s.Launcher.launchPoint.transform.position;
        Near(launchPoint, ball.transform.position);
        Near((launchPoint - s.Launcher.transform.position).normalized * s.Launcher.launchForce, ball.GetComponent<Rigidbody>().velocity);
        Assert.Equal(200, s.Launcher.shootEffect.particleCount);
        Assert.False(s.BallPrototype.gameObject.activeSelf);
    }

    [Fact]
    public void ABallHittingAPegKillsItAndIsPushedBackThenStopsAndGoes()
    {
        PegScene s = Scenes.Pegs("o");
        Engine.Frame();
        Peg peg = s.World.pegs[0];
        s.Launcher.Launch(4);
        Rigidbody ball = Object.FindObjectsOfType<Ball>()[0].GetComponent<Rigidbody>();
        Vector3 before = ball.velocity;
        // Each frame before the peg dies records the ball's velocity, so before ends as the
        // velocity one step ahead of the hit.
        string log = Logged(() => FramesUntil(() =>
        {
            if (peg.hitPoints < 1) return true;
            before = ball.velocity;
            return false;
        }));
        Assert.Contains("PEG is Dead", log);
        // impact is that speed after one step of the stub's drag; the y velocity after the hit
        // must be impact × (bounceMultiplier − 1), e.g. 5 × (1.5 − 1) = 2.5 for a speed of 5 and a
        // multiplier of 1.5.
        float impact = before.magnitude * (1 - ball.drag * Time.fixedDeltaTime);
        Assert.Equal(impact * (peg.bounceMultiplier - 1), ball.velocity.y, 3);
        // A dead peg must turn black on the next frame, outlast 10 more frames and be gone on the
        // 11th.
        Engine.Frame();
        Assert.Equal(Color.black, peg.GetComponent<Renderer>().material.color);
        Frames(10);
        Assert.True(peg != null);
        Frames(1);
        Assert.True(peg == null);

        // A stopped ball must survive 45 frames and be gone within 10 more.
        ball.velocity = Vector3.zero;
        Frames(45);
        Assert.True(ball != null);
        Frames(10);
        Assert.True(ball == null);
    }

    [Fact]
    public void APegWithThreeHitPointsLivesThroughTwoHits()
    {
        PegScene s = Scenes.Pegs("x");
        Engine.Frame();
        Peg peg = s.World.pegs[0];
        // Two hits out of three must leave the peg alive and white after 20 frames; the third must
        // remove it within 20.
        peg.Damage(1);
        peg.Damage(1);
        Frames(20);
        Assert.True(peg != null);
        Assert.Equal(Color.white, peg.color);
        peg.Damage(1);
        Frames(20);
        Assert.True(peg == null);
    }

    [Fact]
    public void AFasterFrameRestartsTheBallsStopCount()
    {
        PegScene s = Scenes.Pegs(" ");
        Engine.Frame();
        // The ball gets 40 stopped frames, one moving frame, then 40 more stopped: 80 stopped
        // frames in all, past the 55 that remove a ball in the hit test, so it survives only if
        // the moving frame restarted the count.
        s.Launcher.Launch(0);
        Ball ball = Object.FindObjectsOfType<Ball>()[0];
        Frames(40);
        ball.GetComponent<Rigidbody>().velocity = Vector3.one;
        Engine.Frame();
        ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Frames(40);
        Assert.True(ball != null);
    }

    [Fact]
    public void ACharacterWithNoPegPrefabThrows()
    {
        // '?' has no peg prefab, so PopulateLevel must throw ArgumentException; no frame is run
        // first.
        PegScene s = Scenes.Pegs("o,?");
        Assert.Throws<System.ArgumentException>(() => s.World.PopulateLevel());
    }
}
