/*
 * Exercises the king-of-the-hill Hill through the Scene helpers and the Engine clock. Each test
 * builds a fresh scene with the managers and two players parked far outside, and lets the hill
 * make its first spawn. It then moves players in or out and advances time to check the hill's
 * state, timer, goal time and crowns. Player 0 is on team 1 and player 1 on team 2, so crown and
 * range counts are indexed by team, not by player.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class HillTests
{
    GameManager game;
    Hill hill;

    /// <summary>
    /// A hill that has made its first spawn, half a second into the match.
    /// </summary>
    void NewHill()
    {
        Scene.New();
        game = Scene.Managers();
        hill = Scene.Make<Hill>();
        hill.hillAnimator = hill.gameObject.AddComponent<Animator>();
        hill.hex = Scene.Make<SpriteRenderer>(hill.transform);
        hill.progress = Scene.Make<SpriteRenderer>(hill.transform);
        hill.winParticles = Scene.Make<ParticleSystem>(hill.transform);
        Scene.Run(0.6f);
    }

    void Move(int player, Vector3 position)
    {
        game.players[player].transform.position = position;
    }

    [Fact]
    public void TeamAloneInsideIsCrownedAndTheHillRespawns()
    {
        NewHill();
        Vector3 first = hill.transform.position;
        Move(0, first);
        // The goal starts at 9 s, as the owner-change test shows, so 9.1 s inside is just past it.
        Engine.Run(9.1f);
        Assert.Equal(1, game.kingOfTheHillCrowns[1]);
        Assert.Equal(Hill.HillState.Captured, hill.hillState);
        Assert.Contains("Hide", hill.hillAnimator.triggers);

        // Once team 1 leaves, 2.1 s is enough for the hide to end and the respawn to run.
        // Afterwards the hill is expected at a new position with a goal time of 9.1 s.
        Move(0, new Vector3(500, 500, 0));
        Engine.Run(2.1f);
        Assert.Equal(Hill.HillState.Empty, hill.hillState);
        Assert.NotEqual(first, hill.transform.position);
        Assert.Equal(9.1f, hill.hillGoalTime, 3);
        Assert.Equal("Spawn", hill.hillAnimator.triggers[^1]);
    }

    [Fact]
    public void OwnerChangeResetsProgressAndCutsGoalDownToTheMinimum()
    {
        NewHill();
        hill.lastOwner = 1;
        // Assigning lastOwner runs logic. The same owner keeps the timer; a new owner zeroes it
        // and cuts the goal from 9 to 8.1, a tenth less.
        Assert.Equal(9f, hill.hillGoalTime, 3);
        hill.hillTimer = 4;
        hill.lastOwner = 1;
        Assert.Equal(4f, hill.hillTimer);
        hill.lastOwner = 2;
        Assert.Equal(0f, hill.hillTimer);
        Assert.Equal(8.1f, hill.hillGoalTime, 3);
        for (int i = 0; i < 10; i++)
        {
            // i % 2 + 1 gives 1, 2, 1 and so on, and the owner was 2, so each of the ten
            // assignments is a change, enough to reach the floor.
            hill.lastOwner = i % 2 + 1;
        }
        Assert.Equal(SettingsManager.goalTimeMin, hill.hillGoalTime);
    }

    [Fact]
    public void ContestedFreezesEmptyLosesAtHalfSpeedAndTheDeadDoNotCount()
    {
        NewHill();
        // hillTimer trace: 2 s alone gives 2; 1 s contested keeps it at 2; with player 1 dead, 1 s
        // more gives 3; 1 s empty takes it to 2.5, half the rate of gain.
        Move(0, hill.transform.position);
        Engine.Run(2);
        Assert.Equal(2f, hill.hillTimer, 1);

        Move(1, hill.transform.position);
        Engine.Run(1);
        Assert.Equal(Hill.HillState.Contested, hill.hillState);
        Assert.Equal(2f, hill.hillTimer, 1);

        game.players[1].actorState = Actor.ActorState.Dead;
        Engine.Run(1);
        Assert.Equal(Hill.HillState.Capturing, hill.hillState);
        Assert.Equal(3f, hill.hillTimer, 1);

        Move(0, new Vector3(500, 500, 0));
        Engine.Run(1);
        Assert.Equal(Hill.HillState.Empty, hill.hillState);
        Assert.Equal(2.5f, hill.hillTimer, 1);
    }

    [Fact]
    public void PointsJustInsideAndOutsideTheHexagon()
    {
        NewHill();
        // For a points-up hexagon of vertex-to-vertex height h, half the width is √3/4·h and each
        // side corner sits h/4 from the centre line. So shares (±1, ±1) are corners and (0, ±2)
        // the tips. On the edge from (1, 1) to (0, 2), share 0.5 gives 1.5, so (0.5, 1.4) is
        // inside; at 0.9 the edge is at 1.1, so (0.9, 1.9) is outside.
        float x = Mathf.Sqrt(3) / 4f * hill.height, y = hill.height / 4f;
        // (share of half the width, share of a quarter of the height, inside)
        var points = new List<(float, float, bool)>
        {
            (0, 1.96f, true), (0, 2.04f, false), (0.5f, 1.4f, true), (0.9f, 1.9f, false), (0.98f, -0.9f, true), (-1.02f, 0, false)
        };
        foreach ((float fx, float fy, bool inside) in points)
        {
            Move(0, hill.transform.position + new Vector3(fx * x, fy * y, 0));
            // One 0.02 s frame refreshes teamMembersInRange after each move.
            Engine.RunFrame(0.02f);
            Assert.Equal(inside ? 1 : 0, hill.teamMembersInRange[1]);
        }
    }

    [Fact]
    public void OneCrownPerCaptureAndTheRespawnWaitsOutPauses()
    {
        NewHill();
        Move(0, hill.transform.position);
        // Player 0 stays on the old spot through capture, pause and respawn, yet only one crown is
        // expected.
        Engine.Run(10);
        game.gameState = GameManager.GameState.Paused;
        // While paused, Captured holds for 3 s, longer than the 2.1 s the respawn took in the
        // first test.
        Engine.Run(3);
        Assert.Equal(Hill.HillState.Captured, hill.hillState);

        game.gameState = GameManager.GameState.Playing;
        Engine.Run(1.2f);
        Assert.NotEqual(Hill.HillState.Captured, hill.hillState);
        Assert.Equal(1, game.kingOfTheHillCrowns[1]);
    }

    [Fact]
    public void FirstSpawnLandsOnEitherSideOfBothAxes()
    {
        var sides = new HashSet<(bool, bool)>();
        for (int i = 0; i < 40; i++)
        {
            // Each NewHill starts a fresh scene; 40 tries are expected to hit every sign
            // combination of x and y around the origin.
            NewHill();
            sides.Add((hill.transform.position.x > 0, hill.transform.position.y > 0));
        }
        Assert.Equal(4, sides.Count);
    }
}
