// Stands in for the Rewired input plug-in. The controllers are devices, so a run presses their
// buttons and moves their axes by hand; a press counts in the next frame only.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType { Keyboard, Joystick }

    public static class ReInput
    {
        public static PlayerHelper players = new PlayerHelper();

        public class PlayerHelper
        {
            public List<Player> Players = new List<Player>();
            public int playerCount => Players.Count;
        }
    }

    public class Player
    {
        public int id;
        public bool isPlaying;
        public ControllerHelper controllers = new ControllerHelper();
        internal Dictionary<int, int> buttonDownFrames = new Dictionary<int, int>();
        internal Dictionary<int, float> axes = new Dictionary<int, float>();

        public Player(int id)
        {
            this.id = id;
        }

        /// <summary>
        /// Only presses made through a controller's PressButton count, and only in the frame they
        /// were set for; real Rewired reads the mapped devices each frame.
        /// </summary>
        public bool GetButtonDown(int actionId) => buttonDownFrames.TryGetValue(actionId, out int frame) && frame == Time.frameCount;
        public float GetAxis(int actionId) => axes.TryGetValue(actionId, out float value) ? value : 0f;

        public class ControllerHelper
        {
            public List<Controller> Controllers = new List<Controller>();
            public int joystickCount => Controllers.Count(c => c.type == ControllerType.Joystick);
        }
    }

    public class Controller
    {
        public ControllerType type;
        Player player;
        int anyButtonDownFrame;

        /// <summary>
        /// Plugs this controller into the player.
        /// </summary>
        public Controller(ControllerType type, Player player)
        {
            this.type = type;
            this.player = player;
            player.controllers.Controllers.Add(this);
        }

        public bool GetAnyButtonDown() => anyButtonDownFrame == Time.frameCount;

        public void PressButton(int actionId)
        {
            anyButtonDownFrame = player.buttonDownFrames[actionId] = Time.frameCount + 1;
        }

        public void SetAxis(int actionId, float value)
        {
            player.axes[actionId] = value;
        }
    }
}
