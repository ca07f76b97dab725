using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's world is global, as in Unity: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a clean world and empty PlayerPrefs, with no proxy and no signed-in player.
/// </summary>
public abstract class World : IDisposable
{
    protected GameServer server;
    protected string data;

    protected World()
    {
        StandIn.Reset();
        PlayerPrefs.DeleteAll();
        StandIn.scenes = DailyChallengeScene.scenes;
        Environment.SetEnvironmentVariable("http_proxy", null);
        Environment.SetEnvironmentVariable("PLAYER_NAME", null);
        MultiplayerManager.isSinglePlayer = true;
        SecurePlayerPrefs.Init();
    }

    protected static GameObject Make(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        return go;
    }

    /// <summary>Starts a stand-in server on the files given as name, content pairs and points http_proxy at it.</summary>
    protected void Serve(params string[] files)
    {
        data = Directory.CreateTempSubdirectory().FullName;
        for (int i = 0; i < files.Length; i += 2) File.WriteAllText(Path.Combine(data, files[i]), files[i + 1]);
        server = new GameServer(data);
        Environment.SetEnvironmentVariable("http_proxy", server.url);
    }

    public void Dispose()
    {
        if (server != null) server.Dispose();
    }
}
