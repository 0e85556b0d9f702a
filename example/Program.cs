// The start: Unity is the host of the game's scripts. This program does Unity's part for the
// first scenes: it runs the frame loop, loads the boot scene and, when the game asks for it, the
// main menu, filling the scenes' inspector fields with blank placeholder objects.
using System;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        Host.LoadBootScene();
        // The boot scene shows "press any key" once the main menu has loaded in the background;
        // from then on each line typed is a key press.
        EngineLoop.RunUntil(() => Host.bootScene.anyButtonPanel.activeInHierarchy, 600);
        Console.WriteLine("Press Enter to start.");
        EngineLoop.ReadConsoleInput();
        bool open = EngineLoop.RunUntil(Host.MainMenuOpen, int.MaxValue);
        Console.WriteLine(open ? "The main menu is open." : "The game quit.");
        return 0;
    }
}
