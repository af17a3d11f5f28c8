using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the Player on a new persistent data folder with standard output captured, and plays
/// commands as a person types them.
/// </summary>
public sealed class Game : IDisposable
{
    public const string Fir = "Canvas/MenuFrame/FirMenu/", Sec = "Canvas/MenuFrame/SecMenu/Tab", Item = "Canvas/GoodsFrame/Scroll View/Viewport/ThirMenu/#";
    public readonly string Folder;
    public readonly Player Player;
    private readonly StringWriter output = new StringWriter();
    private readonly TextWriter console = Console.Out;

    public Game(int api = 30, string folder = null)
    {
        Folder = folder ?? Path.Combine(Path.GetTempPath(), "dressup-" + Guid.NewGuid());
        Console.SetOut(output);
        Player = new Player(Path.Combine(Folder, "data"), 720, 1280, api);
    }

    /// <summary>
    /// The Main scene after the first-run guide is ended and its sound is over.
    /// </summary>
    public static Game Main(int api = 30)
    {
        var game = new Game(api);
        game.Play("click Canvas/StartBtn", "click Canvas/GuidePanel/EndGuideBtn", "wait 1");
        return game;
    }

    /// <summary>
    /// Plays the commands and returns what they printed; a script's exception fails the test.
    /// </summary>
    public string Play(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (string command in commands) Player.Run(command);
        string printed = output.ToString();
        Assert.DoesNotContain("exception:", printed);
        return printed;
    }

    public static GameObject At(string path) => Player.Find(path);

    public static T At<T>(string path) => At(path).GetComponent<T>();

    /// <summary>
    /// The object's local height, to see a tween move it.
    /// </summary>
    public static float Y(string path) => At(path).transform.localPosition.y;

    public static SpriteRenderer Slot(string path) => At<SpriteRenderer>("Character/Body/" + path);

    /// <summary>
    /// The slot's sprite name, null when it is blank.
    /// </summary>
    public static string Sprite(string path)
    {
        Sprite sprite = Slot(path).sprite;
        return sprite == null ? null : sprite.name;
    }

    public static int Sounds(string printed, string effect) => printed.Split('\n').Count(l => l.Trim() == "sound: " + effect);

    public void Dispose() => Console.SetOut(console);
}
