using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The game keeps static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the start's scenes as a player would: buttons, taps, the back key and frames.</summary>
static class Play
{
    public const BirdsType A = BirdsType.Birds5, B = BirdsType.Birds6, C = BirdsType.Birds7;

    /// <summary>Loads a scene; the saved settings start empty unless keepPrefs.</summary>
    public static void Load(int scene, bool keepPrefs = false, int seed = 7)
    {
        if (!keepPrefs) PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-" + System.Guid.NewGuid());
        UnityEngine.Random.InitState(seed);
        Time.timeScale = 1f;
        Scenes.Register();
        Application.LoadLevel(scene);
        Frames(2);
        AudioSource.started.Clear();
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Application.RunFrame(1f / 30f);
    }

    public static void Run(float seconds)
    {
        Frames((int)System.Math.Round(seconds * 30f));
    }

    public static string Text(string label)
    {
        return GameObject.Find(label).GetComponent<UILabel>().text;
    }

    /// <summary>A new game from the menu's Play, run until it is playing.</summary>
    public static GameManager Game(bool keepPrefs = false, int seed = 7)
    {
        Load(0, keepPrefs, seed);
        Scenes.Click("Button Play");
        Frames(3);
        AudioSource.started.Clear();
        GameManager game = Object.FindObjectOfType<GameManager>();
        for (int i = 0; i < 100 && game.GameState != GameState.Playing; i++) Run(0.1f);
        return game;
    }

    /// <summary>The cell of the board's one power tile, or -1.</summary>
    public static int Power(GameManager game)
    {
        foreach (BirdItem bird in Cells(game).Values) if (bird.BirdMaker > BirdsMaker.Timer) return bird.Index;
        return -1;
    }

    /// <summary>The board's live tiles by cell: level * 6 + column.</summary>
    public static Dictionary<int, BirdItem> Cells(GameManager game)
    {
        Dictionary<int, BirdItem> cells = new Dictionary<int, BirdItem>();
        foreach (BirdItem bird in game.m_BirdsManager.m_BoxRoot.GetComponentsInChildren<BirdItem>()) cells[bird.Index] = bird;
        return cells;
    }

    public static bool PlainIce(BirdItem bird)
    {
        return bird != null && bird.BirdType == BirdsType.BirdsIce && bird.BirdMaker == BirdsMaker.Normal;
    }

    /// <summary>Sets the front animal before each tap over a column, then lets them fall.</summary>
    public static void Drop(GameManager game, BirdsType type, params int[] columns)
    {
        foreach (int column in columns)
        {
            game.m_BirdReadyList[0].SetType(type);
            Scenes.Tap(column);
        }
        Run(1f);
    }

    /// <summary>
    /// A playing board on level 1 of full rows (three unless said) from the game's own
    /// AddBirdsOnBottom, none above, with 1 to maxIce plain ice above level 1 and the cell test true.
    /// </summary>
    public static GameManager Board(int maxIce = 30, System.Func<Dictionary<int, BirdItem>, bool> test = null, int rows = 3)
    {
        GameManager game = Game();
        for (int i = 0; i < 400; i++)
        {
            if (game.m_ScoreItem.Level != 1) game = Game(false, i);
            game.m_BirdsManager.ClearItems();
            game.m_BirdsManager.AddBirdsOnBottom(rows);
            Run(1.5f);
            Dictionary<int, BirdItem> cells = Cells(game);
            int ice = 0;
            for (int c = 12; c < rows * 6; c++) if (cells.ContainsKey(c) && PlainIce(cells[c])) ice++;
            if (game.GameState == GameState.Playing && cells.Count == rows * 6 && !cells.ContainsKey(rows * 6)
                && ice >= 1 && ice <= maxIce && (test == null || test(cells))) return game;
        }
        Assert.Fail("no such board");
        return null;
    }

    /// <summary>
    /// Builds, over a Board, a group of size 4 to 7 joined by the last drop at column 2, level 5:
    /// two below it, one or two on each side, on spacers that match nothing. It lands, and
    /// clears 0.55 s later.
    /// </summary>
    public static void Group(GameManager game, int size)
    {
        Drop(game, B, 0, 3);
        Drop(game, C, 1, 4);
        Drop(game, A, 2);
        Drop(game, C, 0, 3);
        Drop(game, B, 1, 4);
        Drop(game, A, 2);
        int[][] sides = { new[] { 1 }, new[] { 1, 3 }, new[] { 0, 1, 3 }, new[] { 0, 1, 3, 4 } };
        Drop(game, A, sides[size - 4]);
        game.m_BirdReadyList[0].SetType(A);
        Scenes.Tap(2);
        Run(0.4f);
    }
}
