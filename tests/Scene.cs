using System.Collections.Generic;
using FMODUnity;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in keeps one scene, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test on an empty scene and builds its objects as the editor would: made inactive,
/// fields set, then activated by Run.
/// </summary>
static class Scene
{
    static List<GameObject> roots = new List<GameObject>();

    public static void New()
    {
        Engine.Clear();
        roots.Clear();
        ReInput.players.Players.Clear();
        RuntimeManager.instances.Clear();
        RuntimeManager.oneShots.Clear();
    }

    /// <summary>
    /// An object with the component under the parent, or an inactive root object when there is none.
    /// </summary>
    public static T Make<T>(Transform parent = null) where T : Component
    {
        GameObject o = new GameObject(typeof(T).Name, typeof(RectTransform));
        if (parent == null)
        {
            o.SetActive(false);
            roots.Add(o);
        }
        o.transform.SetParent(parent);
        return o.GetComponent<T>() ?? o.AddComponent<T>();
    }

    public static void Run(float seconds)
    {
        roots.ForEach(o => o.SetActive(true));
        roots.Clear();
        Engine.Run(seconds);
    }

    /// <summary>
    /// The managers, a level 80 by 60 and two players of teams 1 and 2 standing far outside it.
    /// </summary>
    public static GameManager Managers()
    {
        GameObject managers = new GameObject("Managers");
        managers.AddComponent<SettingsManager>();
        managers.AddComponent<TimeKeeper>();
        managers.AddComponent<AstarPath>();
        managers.AddComponent<ColorManager>().teamColors = new[] { Color.white, new Color(1, 0, 0), new Color(0, 0, 1) };
        GameManager game = managers.AddComponent<GameManager>();
        game.characterColors = new[] { new[] { new Color(1, 0, 0) }, new[] { new Color(0, 0, 1) } };
        Level level = new GameObject("Level").AddComponent<Level>();
        level.box = level.gameObject.AddComponent<BoxCollider2D>();
        level.box.size = new Vector2(80, 60);
        managers.AddComponent<LevelManager>().level = level;
        for (int i = 0; i < 2; i++)
        {
            Player player = new GameObject("Player").AddComponent<Player>();
            player.team = i + 1;
            player.character = new Character { characterID = i };
            player.transform.position = new Vector3(500, 500, 0);
            game.players.Add(player);
        }
        return game;
    }

    /// <summary>
    /// An empty fill button with its prompt and its gamepad and keyboard images.
    /// </summary>
    public static UIFillButton FillButton(Transform parent = null)
    {
        UIFillButton button = Make<UIFillButton>(parent);
        button.buttonPrompt = Make<ButtonPrompt>(button.transform);
        button.fillButton = Make<Image>(button.transform);
        button.borderButton = Make<Image>(button.transform);
        button.fillKey = Make<Image>(button.transform);
        button.borderKey = Make<Image>(button.transform);
        button.fillButton.fillAmount = button.fillKey.fillAmount = 0;
        return button;
    }

    /// <summary>
    /// Rewired player 0 with a joystick and player 1 with a keyboard.
    /// </summary>
    public static Controller[] Controllers()
    {
        ReInput.players.Players.AddRange(new[] { new Rewired.Player(0), new Rewired.Player(1) });
        return new[] { new Controller(ControllerType.Joystick, ReInput.players.Players[0]), new Controller(ControllerType.Keyboard, ReInput.players.Players[1]) };
    }
}
