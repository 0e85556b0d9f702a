/*
 * Gathers the Rewired action names used for input and builds the prompt text shown for an action.
 * Most getters return a fixed action name and ignore any player number. GetButtonIconName reads
 * each player's last active controller. For keyboard or mouse it shows a key name or translated
 * movement text; for a joystick it uses the sprite tags from GetXboxKeyNames. With more than one
 * player the parts are joined by a slash.
 */
using Rewired;
using UnityEngine;

//Designed to further centralize all input axes designations
public class PlayerInputAxes
{
    /// <summary>
    /// An axis value counts as a push only when its magnitude is above 0.33.
    /// </summary>
    public const float DEAD_ZONE = 0.33f;
    public readonly static string AXIS_SUBMIT = "Submit";

    /// <summary>
    /// Two blocks of TOTAL_CONTROLS names, so index = block * TOTAL_CONTROLS + control constant,
    /// e.g. the second block's FIRE is 6 + 2 = 8.
    /// </summary>
    public readonly static string[] AXIS_NAMES = new string[]
    {
        "P1_Horizontal", "P1_Vertical", "P1_Fire", "P1_Speacial", "P1_Reposition", "P1_Pickup",                 //0-5
        "P2_Horizontal", "P2_Vertical", "P2_Fire", "P2_Speacial", "P2_Reposition", "P2_Pickup",                 //6-11
    };
        public const int TOTAL_CONTROLS = 6;

        public const int HORIZONTAL = 0;
        public const int VERTICAL = 1;
        public const int FIRE = 2;
        public const int SPECIAL = 3;
        public const int REPOSITION = 4;
        public const int PICKUP = 5;

    public static string GetXSpecialButtonName()
    {
        return "XSpecial";
    }

    public static string GetYSpecialButtonName()
    {
        return "YSpecial";
    }

    public static string GetCharacterMenuButtonName()
    {
        return "CharacterMenu";
    }
    public static string GetHMovementAxis()
    {
        return "Move Horizontal";
    }

    public static string GetVMovementAxis()
    {
        return "Move Vertical";
    }

    /// <summary>
    /// playerNum does not change the result; every player uses the same action name.
    /// </summary>
    public static string GetConfirmButtonName(int playerNum = 0)
    {
        return "Confirm";
    }

    public static string GetFireButtonName(int playerNum)
    {
        return "Attack";
    }

    public static string GetSpecialButtonName(int playerNum)
    {
        return "Special";
    }

    public static string GetPauseButtonName()
    {
        return "Pause";
    }

    public static string GetPickupButton(int playerNum)
    {
        return "Pickup";
    }

    public static string GetFormationChangeButton(int playerNum)
    {
        return "Formation Change";
    }

    public static string GetR1SpecialName()
    {
        return "R1Special";
    }

    public static string GetR2SpecialName()
    {
        return "R2Special";
    }

    public static string GetL1SpecialName()
    {
        return "L1Special";
    }

    public static string GetL2SpecialName()
    {
        return "L2Special";
    }

    /// <summary>
    /// Maps an action name to a TextMeshPro sprite tag. The horizontal movement axis gives
    /// translated d-pad text, and any other action gives an empty string.
    /// </summary>
    private static string GetXboxKeyNames(string keyName)
    {
        if (keyName == GetHMovementAxis())
        {
            return TranslationHandler.Translate("d_pad");
        }
        if (keyName == GetFireButtonName(0))
        {
            return "<sprite name=\"xbox_a\">";
        }
        if (keyName == GetSpecialButtonName(0))
        {
            return "<sprite name=\"xbox_b\">";
        }
        if (keyName == GetPickupButton(0))
        {
            return "<sprite name=\"xbox_y\">";
        }
        if (keyName == GetFormationChangeButton(0))
        {
            return "<sprite name=\"xbox_x\">";
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns the fixed text "N/A" whatever the key or controller.
    /// </summary>
    private static string GetSwitchKeyBasedOnGUID(string keyName, Controller c)
    {
        return "N/A";
    }

    /// <summary>
    /// The movement axis gives translated text. Otherwise each player's last active controller is
    /// used. If there is none, the code falls back to player 0's first joystick, and then to player
    /// 0's controller enumerator.
    /// </summary>
    private static string GetSwitchKeyNames(string keyName, Player[] playerInputs)
    {
        if (keyName == GetHMovementAxis())
        {
            return TranslationHandler.Translate("switch_keyname_dpad");
        }
        if (playerInputs.Length > 1)
        {
            string result = string.Empty;
            for (int i = 0; i < playerInputs.Length; i++)
            {
                var lc = playerInputs[i].controllers.GetLastActiveController();
                if(lc != null)
                {
                    result += GetSwitchKeyBasedOnGUID(keyName, lc);
                }
                else
                {
                    if (playerInputs[0].controllers.Joysticks.Count > 0)
                    {
                        result += GetSwitchKeyBasedOnGUID(keyName, playerInputs[0].controllers.Joysticks[0]);
                    }
                    else
                    {
                        result += GetSwitchKeyBasedOnGUID(keyName, playerInputs[0].controllers.Controllers.GetEnumerator().Current);
                    }
                }
                // The slash is added only after the first player's part, so two players give
                // "first/second".
                if (i == 0)
                {
                    result += "/";
                }
            }
            return result;
        }
        var lastController = playerInputs[0].controllers.GetLastActiveController();
        if (lastController != null)
        {
            return GetSwitchKeyBasedOnGUID(keyName, lastController);
        }
        if (playerInputs[0].controllers.Joysticks.Count > 0)
        {
            return GetSwitchKeyBasedOnGUID(keyName, playerInputs[0].controllers.Joysticks[0]);
        }
        return GetSwitchKeyBasedOnGUID(keyName, playerInputs[0].controllers.Controllers.GetEnumerator().Current);
    }

    public static string GetCancelButtonName()
    {
        return "Cancel";
    }

    /// <summary>
    /// For each player, uses the last active controller, or a keyboard looked up by Rewired id i +
    /// 1 when none is active. The prompt text is then chosen by that controller's type.
    /// </summary>
    public static string GetButtonIconName(string keyName, Rewired.Player[] playerInputs)
    {
        if (playerInputs.Length > 1)
        {
            string result = string.Empty;
            for (int i = 0; i < playerInputs.Length; i++)
            {
                Controller ourActiveController = playerInputs[i].controllers.GetLastActiveController();
                if(ourActiveController == null)
                {
                    ourActiveController = playerInputs[i].controllers.GetController<Keyboard>(i + 1);
                }
                // Controller types other than mouse, keyboard and joystick add nothing to the
                // result.
                switch (ourActiveController.type)
                {
                    case ControllerType.Mouse:
                    case ControllerType.Keyboard:
                        // Movement is shown as WASD for the first player and as arrow keys for the
                        // others.
                        if (keyName == GetHMovementAxis())
                        {
                            if (i == 0)
                            {
                                result += TranslationHandler.Translate("wasd");
                            }
                            else
                            {
                                result += TranslationHandler.Translate("arrow_keys");
                            }
                        }
                        else
                        {
                            // Shows the enum name of the keyboard key in the first button map
                            // bound to the action, in map category 0.
                            result += playerInputs[i].controllers.maps.GetFirstMapInCategory(ourActiveController, 0).GetFirstButtonMapWithAction(keyName).keyboardKeyCode.ToString();
                        }
                        break;
                    case ControllerType.Joystick:
                        result += GetXboxKeyNames(keyName);
                        break;
                }
                if (i == 0)
                {
                    result += "/";
                }
            }
            return result;
        }
        Controller lastActiveController = playerInputs[0].controllers.GetLastActiveController();
        if (lastActiveController == null)
        {
            lastActiveController = playerInputs[0].controllers.GetController<Keyboard>(1);
        }
        switch (lastActiveController.type)
        {
            case ControllerType.Mouse:
            case ControllerType.Keyboard:
                // A single keyboard player can use either key set, so both are listed.
                if (keyName == GetHMovementAxis())
                {
                    return TranslationHandler.Translate("wasd") + "/" + TranslationHandler.Translate("arrow_keys");
                }
                return playerInputs[0].controllers.maps.GetFirstMapInCategory(lastActiveController, 0).GetFirstButtonMapWithAction(keyName).keyboardKeyCode.ToString();
            case ControllerType.Joystick:
                return GetXboxKeyNames(keyName);
        }
        // Reached for any controller type without a case above.
        return string.Empty;
    }
}
