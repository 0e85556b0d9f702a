// The start: Unity is the host of the game's scripts. This program does Unity's part for the
// first scenes: it runs the frame loop, loads the boot scene and, when the game asks for it, the
// main menu, filling the scenes' inspector fields with blank placeholder objects.
using System;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        Host.LoadBootScene();
        // The boot scene shows "press any key" once the main menu has loaded in the background;
        // from then on each line typed is a key press.
        Run(() => Host.bootScene.anyButtonPanel.activeInHierarchy);
        Console.WriteLine("Press Enter to start.");
        EngineLoop.ReadConsoleInput();
        bool open = Run(Host.MainMenuOpen);
        Console.WriteLine(open ? "The main menu is open." : "The game quit.");
        return 0;
    }

    /// <summary>Runs frames at the game's 60 a second until the condition holds; false if the game quits first.</summary>
    private static bool Run(Func<bool> until)
    {
        while (!until())
        {
            if (EngineLoop.quitRequested) return false;
            EngineLoop.Frame();
            Thread.Sleep(1000 / 60);
        }
        return true;
    }
}
