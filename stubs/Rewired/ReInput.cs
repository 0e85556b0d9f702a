// Stand-in for Rewired's input API: ReInput, its players, controllers and touch helpers. The only
// device is the console's keyboard (and an idle mouse): a press of Return, for its frame, is any
// button and the "Confirm" action. There are no joysticks and no touches.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public static PlayerHelper players { get; } = new PlayerHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();
        public static TouchInputHelper touch { get; } = new TouchInputHelper();

        /// <summary>Set once a frame has had a press of Return: from then on the keyboard is the last active controller.</summary>
        internal static bool keyboardUsed;

        static ReInput()
        {
            EngineLoop.afterUpdate += () => keyboardUsed |= EngineLoop.returnPressedThisFrame;
        }

        internal static bool returnPressed => EngineLoop.returnPressedThisFrame;

        internal static bool keyboardActive => keyboardUsed || returnPressed;

        public class PlayerHelper
        {
            internal readonly Dictionary<int, Player> byId = new Dictionary<int, Player>();

            internal PlayerHelper() { }

            /// <summary>The same Player for the same id.</summary>
            public Player GetPlayer(int playerId)
            {
                if (!byId.TryGetValue(playerId, out Player player)) byId[playerId] = player = new Player();
                return player;
            }
        }

        public class ControllerHelper
        {
            private readonly List<Joystick> joysticks = new List<Joystick>();

            internal ControllerHelper() { }

            public Keyboard Keyboard { get; } = new Keyboard();
            public Mouse Mouse { get; } = new Mouse();
            public IList<Joystick> Joysticks => joysticks.AsReadOnly();

            public bool IsJoystickAssigned(Joystick joystick)
            {
                foreach (Player player in players.byId.Values)
                {
                    if (player.controllers.ContainsController(joystick)) return true;
                }
                return false;
            }
        }

        /// <summary>The console has no touch screen.</summary>
        public class TouchInputHelper
        {
            internal TouchInputHelper() { }

            public int touchCount => 0;

            public Touch GetTouch(int index) => throw new ArgumentOutOfRangeException(nameof(index), "There are no touches.");
        }
    }
}
