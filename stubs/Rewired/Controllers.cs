// Stand-in for Rewired's controllers (keyboard, mouse, joystick) and their button maps. The
// keyboard's only mapped key is Return, for the "Confirm" action.
using UnityEngine;

namespace Rewired
{
    public enum ControllerType { Keyboard, Mouse, Joystick }

    public enum KeyboardKeyCode { None, Return }

    public abstract class Controller
    {
        internal Controller(ControllerType type) { this.type = type; }

        public ControllerType type { get; }

        public virtual bool GetAnyButton() => false;
    }

    public class Keyboard : Controller
    {
        internal Keyboard() : base(ControllerType.Keyboard) { }

        public override bool GetAnyButton() => ReInput.returnPressed;

        public bool GetKeyDown(KeyCode key) => Input.GetKeyDown(key);
    }

    /// <summary>The mouse never clicks; it is where the host points (Input.mousePosition).</summary>
    public class Mouse : Controller
    {
        internal Mouse() : base(ControllerType.Mouse) { }

        public Vector2 screenPosition => Input.mousePosition;
    }

    public class Joystick : Controller
    {
        internal Joystick() : base(ControllerType.Joystick) { }
    }

    public class ControllerMap
    {
        private readonly Controller controller;

        internal ControllerMap(Controller controller) { this.controller = controller; }

        /// <summary>Never null: an action with no key on this controller maps to KeyboardKeyCode.None.</summary>
        public ActionElementMap GetFirstButtonMapWithAction(string actionName) =>
            new ActionElementMap(controller.type == ControllerType.Keyboard && actionName == Player.ConfirmAction ? KeyboardKeyCode.Return : KeyboardKeyCode.None);
    }

    public class ActionElementMap
    {
        internal ActionElementMap(KeyboardKeyCode keyboardKeyCode) { this.keyboardKeyCode = keyboardKeyCode; }

        public KeyboardKeyCode keyboardKeyCode { get; }
    }
}
