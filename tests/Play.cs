// Drives the host example the way a player types at it: a fresh engine, the game booted on a save folder,
// command lines, and what the game printed.
using System;
using System.IO;
using CnControls;
using MobileLocalNotifications;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static string folder;
    static StringWriter output;

    // A first launch on a new save folder (or a later launch on the same one).
    public static void Boot(string saveFolder = null)
    {
        folder = saveFolder ?? Directory.CreateTempSubdirectory("game-save-").FullName;
        Engine.Reset();
        NotificationCenter.callbacks.Clear();   // the last run's objects went without their OnDestroy
        foreach (string axis in new[] { "Horizontal", "Vertical", "Horizontal Fire", "Vertical Fire" })
            CnInputManager.SetAxis(axis, 0);
        InternetReachabilityVerifier.Instance.status = InternetReachabilityVerifier.Status.NetVerified;
        LocalNotificationsManager.notifications.Clear();
        UnityEngine.Random.InitState(1);
        output = new StringWriter();
        Console.SetOut(output);
        Program.Boot(folder);
    }

    // Runs the command lines; returns what they printed.
    public static string Do(params string[] lines)
    {
        int from = output.GetStringBuilder().Length;
        foreach (string line in lines)
            Program.Command(line);
        return output.ToString().Substring(from);
    }

    public static string All { get { return output.ToString(); } }

    // An object of the scene by name or path, hidden ones too, as the host's commands find it.
    public static T Find<T>(string name) where T : Component
    {
        return Program.Find(name).GetComponent<T>();
    }
}
