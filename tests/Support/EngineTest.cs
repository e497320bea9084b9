using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine, data and preferences folders of its own, and the game's
/// static state cleared.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string Folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        Host.Reset();
        Host.EchoLogs = false;
        Directory.CreateDirectory(Folder);
        Host.dataPath = Folder;
        Host.playerPrefsFolder = Folder;
        ClearStatic(typeof(TextManager), "m_textFiles");
        TextManager.language = "fr";
        DataManager.Init(null);
        DataManager.nextState = null;
    }

    public void Dispose()
    {
        Host.Reset();
        try { Directory.Delete(Folder, true); } catch (IOException) { }
    }

    static void ClearStatic(Type type, string field)
    {
        ((System.Collections.IDictionary)type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
    }

    /// <summary>Errors and exceptions the game logged.</summary>
    protected static List<string> Errors()
    {
        return Host.Logs.FindAll(l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }
}
