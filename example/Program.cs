/*
 * Main wires the managers, two team players, the gameplay pieces and a menu canvas under one
 * inactive root, fills in the fields those scripts read, then switches the root on. It runs 701
 * frames of 0.02 s, keeping player 1 on the hill, feeding the totem and the fill button each
 * frame, and acting at frames 50, 100 and 151. Finally it prints each object's state, including
 * what the audio and pathfinding classes recorded.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;

/// <summary>
/// Does the engine's part: builds one scene as the editor would, runs its frames while acting as
/// the players and the rest of the game, and prints what each script shows.
/// </summary>
static class Program
{
    static Transform scene;

    /// <summary>
    /// Adds an object with one component under the parent; objects under a UI object get a RectTransform.
    /// </summary>
    static T Make<T>(string name, Transform parent = null) where T : Component
    {
        // Asking for RectTransform itself also builds one, so a UI root can start with no UI
        // parent.
        GameObject o = parent is RectTransform || typeof(T) == typeof(RectTransform) ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        o.transform.SetParent(parent ?? scene);
        // Transform and RectTransform come with every new object, so GetComponent returns them;
        // any other type is not there yet and is added.
        return o.GetComponent<T>() ?? o.AddComponent<T>();
    }

    static void Main()
    {
        scene = new GameObject("Scene").transform;
        // Inactive while the fields are filled in, so that, as in Unity, no script's start-up runs
        // until the root is switched on below.
        scene.gameObject.SetActive(false);

        GameObject managers = Make<Transform>("Managers").gameObject;
        SettingsManager settings = managers.AddComponent<SettingsManager>();
        settings.matchType = SettingsManager.MatchType.GoldenDisc;
        settings.numBots = 1;
        GameManager game = managers.AddComponent<GameManager>();
        game.goldenDiscColor = new Color(1f, 0.8f, 0.1f);
        // Indexed by characterID, main colour first: player 1 (ID 0) gets red and player 2 (ID 1)
        // gets blue.
        game.characterColors = new[] { new[] { new Color(1, 0, 0) }, new[] { new Color(0, 0, 1) } };
        // Indexed by team: slot 0 goes with team 0, which neither player has, then red for team 1
        // and blue for team 2.
        managers.AddComponent<ColorManager>().teamColors = new[] { Color.white, new Color(1, 0, 0), new Color(0, 0, 1) };
        managers.AddComponent<AstarPath>();
        managers.AddComponent<TimeKeeper>();
        LevelManager levelManager = managers.AddComponent<LevelManager>();
        levelManager.level = Make<Level>("Level");
        levelManager.level.box = levelManager.level.gameObject.AddComponent<BoxCollider2D>();
        // The box is 80 by 60, so with the level at the origin it spans -40 to 40 across and -30
        // to 30 up.
        levelManager.level.box.size = new Vector2(80, 60);
        levelManager.levelChunks = new[] { new GameObject("Chunk A"), new GameObject("Chunk B") };

        for (int i = 0; i < 2; i++)
        {
            Player player = Make<Player>("Player " + (i + 1));
            player.team = i + 1;
            player.character = new Character { characterID = i };
            // (500, 500) is far outside that box, so both players start off the hill and away from
            // the totem, which sit at the origin.
            player.transform.position = new Vector3(500, 500, 0);
            game.players.Add(player);
        }
        Player player1 = game.players[0];

        Hill hill = Make<Hill>("Hill");
        hill.hillAnimator = hill.gameObject.AddComponent<Animator>();
        hill.hex = Make<SpriteRenderer>("Hex", hill.transform);
        hill.progress = Make<SpriteRenderer>("Progress", hill.transform);
        hill.winParticles = Make<ParticleSystem>("Win", hill.transform);
        hill.colorEmpty = new Color(1, 1, 1, 0.3f);
        hill.colorContested = new Color(0.5f, 0.5f, 0.5f);

        GoldenTotem totem = Make<GoldenTotem>("Totem");
        totem.fillTransform = Make<Renderer>("Fill", totem.transform).transform;
        totem.fillPFX = Make<ParticleSystem>("Fill Particles", totem.transform);
        totem.winPFX = Make<ParticleSystem>("Win Particles", totem.transform).gameObject;
        Make<ParticleSystem>("WinDebris", totem.winPFX.transform);

        LevelRandomChunk chunk = Make<LevelRandomChunk>("Chunk Spot");
        chunk.placeholder = Make<Transform>("Placeholder", chunk.transform).gameObject;
        chunk.chunkRotation = LevelRandomChunk.ChunkRotation.TopLeft;

        // Made under the level, so its collider, added below, is one of those
        // Level.UpdateObstacles collects while it is enabled.
        MovingDoor door = Make<MovingDoor>("Door", levelManager.level.transform);
        door.gameObject.AddComponent<Renderer>();
        door.gameObject.AddComponent<BoxCollider2D>();
        door.isClosed = door.canClose = true;
        door.openZ = 2;

        MovingFloor floor = Make<MovingFloor>("Floor");
        floor.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(10, 6);
        floor.positionRotations = new[] { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(10, 10, 0) };
        floor.cellGridWidth = 10;
        floor.cellGridHeight = 6;

        InteractiveObstacle crate = Make<InteractiveObstacle>("Crate");
        crate.obstacleMaterial = InteractiveObstacle.ObstacleMaterial.Wood;

        // The canvas is asked for as a RectTransform, so the UI manager and every menu object made
        // under it get one too.
        Transform menu = Make<UIManager>("UI", Make<RectTransform>("Canvas")).transform;
        UIMenuBase mainMenu = Make<UIMenuBase>("Main Menu", menu);
        UIDotNavigation dots = Make<UIDotNavigation>("Dots", mainMenu.transform);
        dots.dots = Enumerable.Range(0, 7).Select(i => Make<Image>("Dot " + i, dots.transform)).ToArray();
        dots.cross = Make<Image>("Cross", dots.transform);
        dots.dot = new Sprite { name = "dot" };
        dots.empty = new Sprite { name = "empty" };
        UIFillButton fill = Make<UIFillButton>("Hold To Start", mainMenu.transform);
        fill.fillButton = Make<Image>("Fill Button", fill.transform);
        fill.borderButton = Make<Image>("Border Button", fill.transform);
        fill.fillKey = Make<Image>("Fill Key", fill.transform);
        fill.borderKey = Make<Image>("Border Key", fill.transform);
        fill.fillButton.fillAmount = fill.fillKey.fillAmount = 0;
        fill.buttonPrompt = Make<ButtonPrompt>("Prompt", fill.transform);
        fill.fillColor = new Color(0, 1, 0);
        fill.flashColor = Color.white;
        fill.onFlashSFX = "event:/ui/confirm";
        UIHelper helper = Make<UIHelper>("Options Button", mainMenu.transform);
        helper.helperTarget = Make<RectTransform>("Options Helper", helper.transform).gameObject;
        UIFadeInOnEnable panel = Make<UIFadeInOnEnable>("Panel", mainMenu.transform);
        panel.fadeInDuration = 0.5f;
        Make<EventSystem>("EventSystem").gameObject.AddComponent<UIEventSystemPlayerSwapper>();
        // Player 0 gets the gamepad and player 1 the keyboard; each Controller plugs itself into
        // its player when built, so the gamepad needs no variable.
        Rewired.Player gamepadPlayer = new Rewired.Player(0), keyboardPlayer = new Rewired.Player(1);
        new Controller(ControllerType.Joystick, gamepadPlayer);
        Controller keyboard = new Controller(ControllerType.Keyboard, keyboardPlayer);
        ReInput.players.Players.AddRange(new[] { gamepadPlayer, keyboardPlayer });

        scene.gameObject.SetActive(true);
        // One frame first, so start-ups have run before the floor is set moving and the dots are
        // shown.
        Engine.RunFrame(0.02f);
        floor.StartMoving();
        dots.Show(5, 0);
        // 700 more frames at 0.02 s make 14 s of game time.
        for (int frame = 1; frame <= 700; frame++)
        {
            // Player 1 is put on the hill every frame until team 1 holds a crown, then stays where
            // it was; player 2 never leaves (500, 500).
            if (game.kingOfTheHillCrowns[1] == 0)
            {
                player1.transform.position = hill.transform.position;
            }
            // Frames 1 to 150 raise totem index 0's time by 0.02 s a frame, to 3.0 s at frame 150,
            // the 3 s goal; the fill hits 1 at frame 50 (50 / 50) and clamps there.
            if (frame <= 150)
            {
                totem.SetPlayerTime(0, frame * 0.02f, 3f);
                fill.SetFill(Mathf.Clamp01(frame / 50f));
            }
            switch (frame)
            {
                case 50:
                    door.ToggleTargetPosition(player1);
                    dots.MoveRight();
                    fill.Flash();
                    break;
                case 100:
                    dots.MoveLeft();
                    // PressButton marks the press for the next frame, the only one in which
                    // GetButtonDown and GetAnyButtonDown report it.
                    keyboard.PressButton(18);
                    EventSystem.current.SetSelectedGameObject(helper.gameObject);
                    break;
                case 151:
                    // Frame 151 comes right after the totem time reached its 3 s goal.
                    totem.WinRound(0);
                    break;
            }
            Engine.RunFrame(0.02f);
        }

        // Skip(1) leaves out slot 0, so the crowns print as team 1/team 2.
        Console.WriteLine($"Hill: team crowns {string.Join("/", game.kingOfTheHillCrowns.Skip(1))}, respawned at {(Vector2)hill.transform.position}, size {hill.height:F1}, goal {hill.hillGoalTime:F2} s");
        Console.WriteLine($"Golden totem: fill {totem.fillTransform.localScale.z:F3}, colour {totem.fillTransform.GetComponent<Renderer>().material.color}");
        Console.WriteLine($"Door: z {door.transform.localPosition.z:F2}, collider {(door.doorCollider.enabled ? "on" : "off")}, level obstacles {levelManager.level.obstacles.Count}");
        Console.WriteLine($"Chunk: {chunk.transform.GetChild(1).gameObject.name}, turned {chunk.transform.eulerAngles.z:F0} degrees");
        Console.WriteLine($"Floor: at {(Vector2)floor.transform.position}, velocity {floor.velocity}, grid {floor.cellGrid.Length}x{floor.cellGrid[0].Length}, pathfinder rescans {AstarPath.active.updates.Count}");
        Console.WriteLine($"Dots: alphas {string.Join(" ", dots.dots.Select(d => d.color.a.ToString("F1")))}");
        // Counts every FMOD instance ever created, released or not, since the list only grows.
        Console.WriteLine($"Fill button: fill {fill.fillKey.fillAmount:F1}, keyboard images {(fill.fillKey.gameObject.activeSelf ? "shown" : "hidden")}, charge loop {FMODUnity.RuntimeManager.instances.Count} made");
        Console.WriteLine($"Event system: master player {EventSystem.current.GetComponent<UIEventSystemPlayerSwapper>().GetCurrentMasterPlayer().id}");
        Console.WriteLine($"Panel: alpha {panel.GetComponent<CanvasGroup>().alpha:F1}");
        Console.WriteLine($"Helper: {(helper.helperTarget.activeSelf ? "shown" : "hidden")}");
        Console.WriteLine($"Crate: {crate.obstacleMaterial} obstacle, disguise {crate.disguiseType}");
    }
}
