using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the game through the host as a player would.</summary>
public static class Game
{
    public const string Menu = "Canvas/MainMenuPanel";
    public const string Content = Menu + "/Panel/panelMask/content";
    public const string Play = "Canvas/PlayPanel";

    /// <summary>Loads the scene afresh on empty PlayerPrefs, or on the ones given (key, value, ...).</summary>
    public static void Start(params object[] prefs)
    {
        PlayerPrefs.DeleteAll();
        for (int i = 0; i < prefs.Length; i += 2)
        {
            PlayerPrefs.SetInt((string)prefs[i], (int)prefs[i + 1]);
        }
        Host.Load();
    }

    /// <summary>Runs host commands and returns what the host printed.</summary>
    public static string Run(params string[] commands)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Array.ForEach(commands, Host.Do);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public static string LevelBtn(int level) => $"{Content}/LevelBtnsPanel{(level - 1) / 28 + 1}/LevelBtn{(level - 1) % 28 + 1}";
    public static T Get<T>(string path) => Host.Find(path).GetComponent<T>();
    public static string Text(string path) => Get<Text>(path).text;
    public static bool Shown(string path) => Host.Find(path).activeInHierarchy;
}
