// The tests' host: a save folder of their own, and a fresh start (no objects, no profile, no
// save file) for each test. Tests run one at a time, as the game's state is static.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestHost
{
    public static readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

    [ModuleInitializer]
    internal static void PointSavesAtTempFolder()
    {
        Directory.CreateDirectory(SaveFolder);
        Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, SaveFolder);
    }

    /// <summary>
    /// As a new run of the game: destroys every object, forgets the profile and the quitting
    /// state of the singletons, and deletes the save files.
    /// </summary>
    public static void Fresh()
    {
        EngineLoop.Reset();
        ForgetProfile();
        foreach (Type t in typeof(Profile).Assembly.GetTypes())
        {
            if (t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(SingletonTemplate<>))
            {
                t.BaseType.GetField("isQuitting", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            }
        }
        foreach (string f in Directory.GetFiles(SaveFolder)) File.Delete(f);
    }

    /// <summary>As in a new run of the game: the next Profile.getInstance() reads the save file.</summary>
    public static void ForgetProfile() =>
        typeof(Profile).GetField("profileInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
}

/// <summary>Keeps every observer message it receives, in order.</summary>
public class MessageRecorder : ObserverEngine.ObserverListener
{
    public readonly List<ObserverEngine.ObserverMessage> messages = new List<ObserverEngine.ObserverMessage>();

    public void Receive(ObserverEngine.ObserverMessage message) => messages.Add(message);
}
