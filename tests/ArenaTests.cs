/*
 * xUnit tests that drive arena scripts through the stub engine. Each test builds a fresh scene
 * with Scene.New, adding Scene.Managers where the singletons are needed, and wires up the child
 * objects and references the script under test reads. It runs a first 0.02 s step with Scene.Run,
 * then steps frames with Engine.RunFrame or Engine.Run. The checks read transforms, materials,
 * particle systems, level obstacles and the graph updates recorded on AstarPath.active. Each
 * fixture keeps the object under test in a field, so its helper must run before that test's
 * assertions.
 */
using System.Linq;
using Pathfinding;
using UnityEngine;
using Xunit;

public class GoldenTotemTests
{
    GoldenTotem totem;
    Material fill;

    /// <summary>
    /// The match type goes on the settings singleton before the totem is made. The fill child
    /// carries a Renderer whose material the tests read back. The win effect holds a child named
    /// WinDebris, which the win test finds by that name.
    /// </summary>
    void NewTotem(SettingsManager.MatchType matchType)
    {
        Scene.New();
        Scene.Managers();
        Singleton<SettingsManager>.Instance.matchType = matchType;
        totem = Scene.Make<GoldenTotem>();
        totem.fillTransform = Scene.Make<Renderer>(totem.transform).transform;
        fill = totem.fillTransform.GetComponent<Renderer>().material;
        totem.fillPFX = Scene.Make<ParticleSystem>(totem.transform);
        totem.winPFX = Scene.Make<ParticleSystem>(totem.transform).gameObject;
        Scene.Make<ParticleSystem>(totem.winPFX.transform).gameObject.name = "WinDebris";
        Scene.Run(0.02f);
    }

    /// <summary>
    /// A steady 5-of-10 share over 50 frames should ease the fill's z scale toward half.
    /// WinRound(1) then sets it past full at once, since no frame runs before the check, and turns
    /// the win effect and its debris player 1's blue.
    /// </summary>
    [Fact]
    public void FillEasesTowardTheLeadersShareAndAWinPokesPastFull()
    {
        NewTotem(SettingsManager.MatchType.GoldenDisc);
        Assert.False(totem.fillTransform.gameObject.activeSelf);
        for (int i = 0; i < 50; i++)
        {
            totem.SetPlayerTime(0, 5, 10);
            Engine.RunFrame(0.02f);
        }
        // Both sides are rounded to two decimals before comparing: 0.5 × 0.999 = 0.4995, so values
        // from about 0.495 to 0.505 pass.
        Assert.Equal(0.5f * 0.999f, totem.fillTransform.localScale.z, 2);
        Assert.InRange(fill.color.r, 0.69f, 1f);

        totem.WinRound(1);
        // 1.012 × 0.999 = 1.010988, compared at four decimals as 1.0110.
        Assert.Equal(1.012f * 0.999f, totem.fillTransform.localScale.z, 4);
        Assert.True(totem.winPFX.activeSelf);
        Assert.Equal(new Color(0, 0, 1), totem.winPFX.GetComponent<ParticleSystem>().startColor);
        Assert.Equal(new Color(0, 0, 1), totem.winPFX.transform.Find("WinDebris").GetComponent<ParticleSystem>().startColor);
    }

    /// <summary>
    /// Player 1's 3 beats player 0's 2, so player 1 leads. Without any frame, the fill takes its
    /// blue and a white emission flash. After 0.4 s the emission settles to the blue scaled down.
    /// </summary>
    [Fact]
    public void NewLeaderTakesItsColourWithAWhiteFlashThatSettles()
    {
        NewTotem(SettingsManager.MatchType.GoldenDisc);
        totem.SetPlayerTime(0, 2, 10);
        totem.SetPlayerTime(1, 3, 10);
        Assert.Equal(new Color(0, 0, 1), fill.color);
        Assert.Equal(Color.white, fill.GetColor("_EmissionColor"));
        Engine.Run(0.4f);
        // 0.05 is above the 0.0031308 knee, so it takes the power branch: 1.055 × 0.05^(1/2.4) −
        // 0.055 ≈ 0.248.
        Assert.Equal(new Color(0, 0, 1) * Mathf.LinearToGammaSpace(0.05f), fill.GetColor("_EmissionColor"));
    }

    [Fact]
    public void RemovesItselfOutsideGoldenDiscMatches()
    {
        NewTotem(SettingsManager.MatchType.KingOfTheHill);
        // == null holds because the stub's equality treats a destroyed object as null, so the
        // totem has been destroyed by the end of setup.
        Assert.True(totem == null);
    }
}

public class LevelRandomChunkTests
{
    [Theory]
    [InlineData(LevelRandomChunk.ChunkRotation.BottomLeft, 0)]
    [InlineData(LevelRandomChunk.ChunkRotation.TopLeft, 270)]
    [InlineData(LevelRandomChunk.ChunkRotation.TopRight, 180)]
    [InlineData(LevelRandomChunk.ChunkRotation.BottomRight, 90)]
    [InlineData(LevelRandomChunk.ChunkRotation.None, -1)]
    public void SpawnsALevelChunkAndTurnsByItsCorner(LevelRandomChunk.ChunkRotation corner, float turn)
    {
        Scene.New();
        // Two plain objects serve as the chunk prefabs. The spawned copy is recognised by its
        // name, which the stub's copy leaves unchanged.
        Singleton<LevelManager>.Instance.levelChunks = new[] { new GameObject("A"), new GameObject("B") };
        LevelRandomChunk chunk = Scene.Make<LevelRandomChunk>();
        chunk.placeholder = Scene.Make<Transform>(chunk.transform).gameObject;
        chunk.chunkRotation = corner;
        chunk.transform.position = new Vector3(4, 2, 0);
        Scene.Run(0.02f);

        Assert.False(chunk.placeholder.activeSelf);
        // Child 0 is the placeholder made first, so the spawned chunk is child 1, and it must sit
        // at the chunk's own world position.
        Transform spawned = chunk.transform.GetChild(1);
        Assert.Contains(spawned.gameObject.name, new[] { "A", "B" });
        Assert.Equal(new Vector3(4, 2, 0), spawned.position);
        float z = chunk.transform.eulerAngles.z;
        Assert.True(turn < 0 ? new[] { 0f, 90f, 180f, 270f }.Contains(z) : z == turn);
    }
}

public class MovingDoorTests
{
    MovingDoor door;
    Level level;

    /// <summary>
    /// The door sits under the level's transform, starts closed with a mid-grey material and a box
    /// collider, and opens to local z 2. canClose is what the second test varies to see whether a
    /// second toggle brings it back.
    /// </summary>
    void NewDoor(bool canClose)
    {
        Scene.New();
        Scene.Managers();
        level = Singleton<LevelManager>.Instance.level;
        door = Scene.Make<MovingDoor>(level.transform);
        door.gameObject.AddComponent<Renderer>().material.color = new Color(0.5f, 0.5f, 0.5f);
        door.gameObject.AddComponent<BoxCollider2D>();
        door.isClosed = true;
        door.canClose = canClose;
        door.openZ = 2;
        Scene.Run(0.02f);
    }

    [Fact]
    public void OpensPastTheFloorAndFlashesTheActivatorsColour()
    {
        NewDoor(true);
        // Toggled by player 0, the door turns red at once: r over 0.9 and g under 0.1.
        door.ToggleTargetPosition(Singleton<GameManager>.Instance.players[0]);
        Assert.True(door.doorRenderer.material.color.r > 0.9f && door.doorRenderer.material.color.g < 0.1f);
        Engine.Run(0.7f);
        Assert.Equal(2f, door.transform.localPosition.z);
        Assert.False(door.doorCollider.enabled || door.doorRenderer.enabled);
        Assert.Empty(level.obstacles);
        // Exactly one graph update is expected, centred on the collider's bounds; the centres are
        // cast to Vector2, so only x and y are compared.
        GraphUpdateObject rescan = Assert.Single(AstarPath.active.updates);
        Assert.Equal((Vector2)door.doorCollider.bounds.center, (Vector2)rescan.bounds.center);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), door.doorRenderer.material.color);
    }

    [Fact]
    public void ClosesAgainOnlyWhenItCan()
    {
        NewDoor(true);
        // Each toggle is given 0.3 s, more than the 0.25 s full move, so every leg finishes before
        // the next toggle.
        door.ToggleTargetPosition();
        Engine.Run(0.3f);
        door.ToggleTargetPosition();
        Engine.Run(0.3f);
        Assert.Equal(0f, door.transform.localPosition.z);
        Assert.True(door.doorCollider.enabled && door.doorRenderer.enabled);
        Assert.Equal(door.doorCollider, Assert.Single(level.obstacles));
        // One update for opening and one for closing.
        Assert.Equal(2, AstarPath.active.updates.Count);

        // With canClose false, the same two toggles leave the door open at z 2.
        NewDoor(false);
        door.ToggleTargetPosition();
        Engine.Run(0.3f);
        door.ToggleTargetPosition();
        Engine.Run(0.3f);
        Assert.Equal(2f, door.transform.localPosition.z);
    }

    [Fact]
    public void ReversingMidMoveResumesFromTheMirroredProgress()
    {
        NewDoor(true);
        door.ToggleTargetPosition();
        Engine.Run(0.1f);
        door.ToggleTargetPosition();
        // 40% of the way open leaves 40% of the way back: well under the full 0.25 s.
        Engine.Run(0.16f);
        // isMoving being false shows the return has finished rather than only passing through z 0.
        Assert.False(door.isMoving);
        Assert.Equal(0f, door.transform.localPosition.z);
    }
}

public class MovingFloorTests
{
    MovingFloor floor;

    /// <summary>
    /// The 10 by 6 collider matches the 10 by 6 cell grid. Rotations are switched on only when some
    /// waypoint has a nonzero z. numBots is set before the floor is made, and StartMoving comes
    /// after the first step.
    /// </summary>
    void NewFloor(int numBots, params Vector3[] waypoints)
    {
        Scene.New();
        Scene.Managers();
        Singleton<SettingsManager>.Instance.numBots = numBots;
        floor = Scene.Make<MovingFloor>();
        floor.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(10, 6);
        floor.positionRotations = waypoints;
        floor.useRotations = waypoints.Any(w => w.z != 0);
        floor.cellGridWidth = 10;
        floor.cellGridHeight = 6;
        Scene.Run(0.02f);
        floor.StartMoving();
    }

    [Fact]
    public void CyclesItsWaypointsCarryingRidersAndMovingItsGraph()
    {
        NewFloor(1, Vector3.zero, new Vector3(10, 0, 0), new Vector3(10, 10, 0));
        Assert.Equal(3, floor.cellGrid.Length);
        Assert.Equal(5, floor.cellGrid[0].Length);
        Engine.Run(0.26f);
        // 20 units per second over the 10-unit first leg makes each leg 0.5 s, so 0.26 s is
        // mid-leg. By 0.76 s it is on the way to index 2 at x 10, and by 1.26 s it is heading back
        // to index 0.
        Assert.Equal(20f, floor.velocity.x, 2);
        // Subtracting the floor's position from the mapped point gives the point back, so with no
        // rotation the transform is a pure translation.
        Vector3 moved = floor.GetTransformPoint(new Vector3(8, 1, 0)) - floor.transform.position;
        Assert.Equal(0f, (moved - new Vector3(8, 1, 0)).magnitude, 3);
        Engine.Run(0.5f);
        Assert.Equal(2, floor.posIndex);
        Assert.Equal(10f, floor.transform.position.x);
        Engine.Run(0.5f);
        Assert.Equal(0, floor.posIndex);
    }

    [Fact]
    public void TurnsTheShortWayAndItsGraphTransformUndoesItself()
    {
        NewFloor(1, Vector3.zero, new Vector3(10, 0, 90), new Vector3(10, 10, 270));
        Engine.Run(1.3f);
        // The way back to 0 turns on from 270 to 360 instead of back through 180.
        Assert.InRange(floor.transform.eulerAngles.z, 290f, 340f);
        Vector3 point = new Vector3(3, -2, 0);
        // Even with the floor turned, the two graph transforms must stay exact inverses, to within
        // 0.001.
        Vector3 back = floor.GetInverseTransformPoint(floor.GetTransformPoint(point));
        Assert.Equal(0f, (back - point).magnitude, 3);
    }

    [Fact]
    public void RescansItsFootprintAboutEveryScanRateOnlyWhenBotsPlay()
    {
        NewFloor(1, Vector3.zero, new Vector3(10, 0, 0));
        Engine.Run(1);
        // 15 to 20 updates in one second means about one every 0.05 to 0.067 s. The last one must
        // cover at least the 10 by 6 footprint.
        Assert.InRange(AstarPath.active.updates.Count, 15, 20);
        Bounds last = AstarPath.active.updates[^1].bounds;
        Assert.True(last.size.x >= 10 && last.size.y >= 6);

        NewFloor(0, Vector3.zero, new Vector3(10, 0, 0));
        Engine.Run(1);
        // With no bots, not a single rescan is queued.
        Assert.Empty(AstarPath.active.updates);
    }
}
