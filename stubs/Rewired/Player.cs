// Stand-in for Rewired's Player: the actions of one player and the controllers assigned to it.
// Only "Confirm" is mapped (to Return); a press is down, held and up within its own frame.
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public class Player
    {
        internal const string ConfirmAction = "Confirm";

        internal Player() { }

        public ControllerHelper controllers { get; } = new ControllerHelper();

        private static bool Pressed(string actionName) => actionName == ConfirmAction && ReInput.returnPressed;

        public bool GetButtonDown(string actionName) => Pressed(actionName);
        public bool GetButton(string actionName) => Pressed(actionName);
        public bool GetButtonUp(string actionName) => Pressed(actionName);
        public float GetAxis(string actionName) => 0f;
        public bool GetAnyButton() => ReInput.returnPressed;
        public bool GetAnyNegativeButton() => false;

        public class ControllerHelper
        {
            private readonly List<Controller> assigned = new List<Controller>();

            internal ControllerHelper()
            {
                assigned.Add(ReInput.controllers.Keyboard);
                assigned.Add(ReInput.controllers.Mouse);
            }

            public MapHelper maps { get; } = new MapHelper();
            public Keyboard Keyboard => ReInput.controllers.Keyboard;
            public Mouse Mouse => ReInput.controllers.Mouse;
            public IList<Joystick> Joysticks => assigned.OfType<Joystick>().ToList().AsReadOnly();
            public int joystickCount => Joysticks.Count;

            /// <summary>A list's enumerator, so reading Current before MoveNext gives null rather than throwing.</summary>
            public IEnumerable<Controller> Controllers => assigned.AsReadOnly();

            /// <summary>The keyboard once Return has been pressed, null before.</summary>
            public Controller GetLastActiveController() => ReInput.keyboardActive ? Keyboard : null;

            /// <summary>There is one controller of each kind, so the id is not consulted.</summary>
            public T GetController<T>(int controllerId) where T : Controller => assigned.OfType<T>().FirstOrDefault();

            public bool ContainsController(Controller controller) => assigned.Contains(controller);

            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                if (removeFromOtherPlayers)
                {
                    foreach (Player other in ReInput.players.byId.Values) other.controllers.assigned.Remove(controller);
                }
                if (!assigned.Contains(controller)) assigned.Add(controller);
            }

            public class MapHelper
            {
                internal MapHelper() { }

                public ControllerMap GetFirstMapInCategory(Controller controller, int categoryId) => new ControllerMap(controller);
            }
        }
    }
}
