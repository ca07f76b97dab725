// The start: does the engine's part for the daily challenge scene. It starts the stand-in game
// server on the data folder given (by default the one that ships with stubs/GameServer), points
// http_proxy at it, runs frames until the download is done and prints what the screen shows.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

string data = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "data");
using (GameServer server = new GameServer(Path.GetFullPath(data)))
{
    Environment.SetEnvironmentVariable("http_proxy", server.url);
    StandIn.scenes = DailyChallengeScene.scenes;
    StandIn.scene = 3;
    DailyChallengeScene.BuildPersistent();
    DailyChallenge screen = DailyChallengeScene.BuildScreen();

    StandIn.Frame();
    StandIn.RunUntil(() => !screen.downloadPanel.activeSelf || screen.versionErrorPanel.activeSelf, 30);
    StandIn.RunFor(1);

    Console.WriteLine();
    Console.WriteLine("Progress: " + screen.progressBar.Value);
    if (screen.errorPanel.activeSelf) Console.WriteLine("Error panel: the levels could not be downloaded");
    if (screen.versionErrorPanel.activeSelf) Console.WriteLine("Version panel: a newer version is needed");
    if (screen.timer.activeInHierarchy) Console.WriteLine("Next challenge in: " + screen.timer.GetComponent<Text>().text);
    Board("Yesterday", screen.yesterdayNamesObject, screen.yesterdayTimesObject);
    Board("Today", screen.todayNamesObject, screen.todayTimesObject);
    Console.WriteLine(screen.username.activeSelf ? "Signed in: " + Plain(screen.username) : "Not signed in: the login button is shown");
}

static void Board(string title, GameObject names, GameObject times)
{
    Console.WriteLine(title + ":");
    foreach (var line in Plain(names).Split('\n').Zip(Plain(times).Split('\n')).Where(l => l.First != ""))
    {
        Console.WriteLine("  " + line.First.PadRight(40) + line.Second);
    }
}

// A label's text without its rich text tags.
static string Plain(GameObject label)
{
    return Regex.Replace(label.GetComponent<TextMeshProUGUI>().text, "<[^>]*>", "");
}
