/*
 * Plays whole games through the Play helpers and Scenes taps and clicks, then checks the board,
 * labels, clock, queue and saved scores. Cells are keyed level * 6 + column, so a board of three
 * full rows holds cells 0 to 17 and the next drop in column c lands at 18 + c. Play.Run turns
 * seconds into frames of 1/30 s, so checks on time allow a small tolerance. Each test builds its
 * own game, and Play.Load gives it fresh saved settings.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void NewGameAnnouncesLevelOneWithFiveRowsAndStartsTheClock()
    {
        // Scene 2 is loaded directly, not through the menu, to read the labels shown as a game
        // opens: the clock starts at 65 s, shown as 1:05.
        Play.Load(2);
        GameManager game = Object.FindObjectOfType<GameManager>();
        Assert.Equal("1:05", Play.Text("Label Time"));
        Assert.Contains("第 [ffff00]1[00ff00] 关", Play.Text("Label Level Up"));
        Dictionary<int, BirdItem> cells = Play.Cells(game);
        Assert.Equal(30, cells.Count);
        int ice = 0;
        // Only plain ice in cells 12 and up, that is level 2 and above, counts toward the mission
        // number shown.
        foreach (BirdItem bird in cells.Values) if (Play.PlainIce(bird) && bird.Index >= 12) ice++;
        Assert.Equal(string.Format("消除[ff0000]{0}[ffffff]个冰块过关", ice), Play.Text("Label Mission"));
        // A second game is started from the menu's Play and run until it is playing, so the clock
        // is measured from a running game.
        game = Play.Game();
        float time = game.m_TimeManager.CurrTime;
        Play.Run(1f);
        // Run(1f) is 30 frames of 1/30 s; the clock must fall by about one second, within 0.15 s
        // either way.
        Assert.InRange(game.m_TimeManager.CurrTime, time - 1.15f, time - 0.85f);
        time = game.m_TimeManager.CurrTime;
        // The label truncates to whole seconds, for example 58.97 s shows as 0:58.
        Assert.Equal(string.Format("{0}:{1:D2}", (int)time / 60, (int)time % 60), Play.Text("Label Time"));
        // Index 1 is the animal after the front one; early in the game it is one of the lowest
        // kinds, up to Birds2.
        Assert.True(game.m_BirdReadyList[1].gameObject.activeInHierarchy);
        Assert.True(game.m_BirdReadyList[1].BirdType <= BirdsType.Birds2);
    }

    [Fact]
    public void TapDropsTheFrontAnimalIntoItsColumnAndMovesTheQueueOn()
    {
        GameManager game = Play.Board();
        game.m_BirdReadyList[0].SetType(Play.A);
        BirdsType next = game.m_BirdReadyList[1].BirdType;
        // Board leaves three full rows, so the animal tapped over column 4 lands on level 3, cell
        // 3 * 6 + 4 = 22.
        Scenes.Tap(4);
        Play.Run(1f);
        Assert.Equal(Play.A, Play.Cells(game)[3 * 6 + 4].BirdType);
        // The queue moves on: the animal that was second is now at the front.
        Assert.Equal(next, game.m_BirdReadyList[0].BirdType);
        // Four more drops in column 4 fill levels 4 to 7; B and C alternate so no three of a kind
        // join in that column.
        Play.Drop(game, Play.B, 4);
        Play.Drop(game, Play.C, 4);
        Play.Drop(game, Play.B, 4);
        Play.Drop(game, Play.C, 4);
        // Level 7 is the top, cell 7 * 6 + 4 = 46.
        Assert.Equal(Play.C, Play.Cells(game)[7 * 6 + 4].BirdType);
        next = game.m_BirdReadyList[0].BirdType;
        Scenes.Tap(4);
        Play.Run(1f);
        // 18 board tiles plus 5 dropped give 23, so the tap on the full column placed nothing.
        Assert.Equal(23, Play.Cells(game).Count);
        // The front animal stays, so a refused tap does not use up the queue.
        Assert.Equal(next, game.m_BirdReadyList[0].BirdType);
    }

    [Fact]
    public void ThreeJoinedShakeThenClearBreakingIceAndScoring()
    {
        GameManager game = Play.Board();
        // A lands at cells 18 and 19, and column 1 then gets B at 25 and C at 31 to watch them
        // fall later.
        Play.Drop(game, Play.A, 0, 1);
        Play.Drop(game, Play.B, 1);
        Play.Drop(game, Play.C, 1);
        Dictionary<int, BirdItem> before = Play.Cells(game);
        List<BirdItem> ice = new List<BirdItem>();
        // Records the plain ice of level 2 under columns 0 to 2, the cells below the coming group.
        for (int c = 0; c < 3; c++) if (Play.PlainIce(before[2 * 6 + c])) ice.Add(before[2 * 6 + c]);
        game.m_BirdReadyList[0].SetType(Play.A);
        // A at cell 20 completes three A in a row with 18 and 19.
        Scenes.Tap(2);
        Play.Run(0.6f);
        Dictionary<int, BirdItem> cells = Play.Cells(game);
        // After 0.6 s the three joined tiles shake before they clear.
        Assert.Equal(BirdItem.BirdsState.Vibration, cells[3 * 6 + 2].BirdState);
        Assert.Equal(BirdItem.BirdsState.Vibration, cells[3 * 6 + 0].BirdState);
        // The score is read while the group shakes, so the gain checked below comes only from the
        // clear.
        long score = game.m_ScoreItem.Score;
        Play.Run(0.6f);
        Assert.True(cells[3 * 6 + 0] == null && cells[3 * 6 + 1] == null && cells[3 * 6 + 2] == null);
        Assert.All(ice, bird => Assert.True(bird == null));
        // Each broken ice under the group adds 40; with two ice the label goes up by 80 and the
        // floating label reads +80分.
        Assert.Equal((score + 40 * ice.Count).ToString(), Play.Text("Label Score"));
        Assert.Equal("[ffff00]+" + 40 * ice.Count + "分", Play.Text("Label Add Score"));
        // The B from cell 25 has fallen below level 4, and the C from 31 sits one level (6 cells)
        // above it, so the column fell as one.
        Assert.True(before[4 * 6 + 1].Index < 4 * 6 + 1);
        Assert.Equal(before[4 * 6 + 1].Index + 6, before[5 * 6 + 1].Index);
    }

    [Fact]
    public void ClearsOfFourToSevenLeaveTheirPowerTile()
    {
        // Indexed by group size minus 4: four gives Light, five Fire, six Lightning, seven
        // Whirlwind.
        BirdsMaker[] makers = { BirdsMaker.Light, BirdsMaker.Fire, BirdsMaker.Lightning, BirdsMaker.Whirlwind };
        for (int size = 4; size <= 7; size++)
        {
            GameManager game = Play.Board();
            Play.Group(game, size);
            // The combo label names the group's size as soon as it lands, before it clears.
            Assert.Equal("[00ff00]" + size + "连", Play.Text("Label Combo"));
            Play.Run(0.6f);
            List<BirdsMaker> found = new List<BirdsMaker>();
            // Makers after Timer are the power tiles, as in Play.Power; exactly one must appear.
            foreach (BirdItem bird in Play.Cells(game).Values) if (bird.BirdMaker > BirdsMaker.Timer) found.Add(bird.BirdMaker);
            Assert.Equal(new[] { makers[size - 4] }, found);
        }
    }
}

public class IceTests
{
    /// <summary>
    /// Finds the column of an ice tile with the given maker on one level, or -1 when that level has
    /// none.
    /// </summary>
    static int Column(Dictionary<int, BirdItem> cells, int level, BirdsMaker maker)
    {
        for (int c = 0; c < 6; c++) if (cells[level * 6 + c].BirdType == BirdsType.BirdsIce && cells[level * 6 + c].BirdMaker == maker) return c;
        return -1;
    }

    [Fact]
    public void HourglassIceAddsTenSeconds()
    {
        // Only boards with hourglass ice somewhere on level 2 are accepted.
        GameManager game = Play.Board(test: cells => Column(cells, 2, BirdsMaker.Timer) >= 0);
        int column = Column(Play.Cells(game), 2, BirdsMaker.Timer);
        // Lowers the clock first: from 65 s, after 15 s it is near 50 s, so ten added seconds stay
        // at or under 60.
        Play.Run(15f);
        // Three A stacked on levels 3 to 5 of that column match and clear, breaking the ice below
        // them on level 2.
        Play.Drop(game, Play.A, column);
        Play.Drop(game, Play.A, column);
        float time = game.m_TimeManager.CurrTime;
        Play.Drop(game, Play.A, column);
        // The last Drop runs 1 s, so from 48 s the clock should read 48 − 1 + 10 = 57 s, within
        // 0.15 s.
        Assert.Equal(time - 1f + 10f, game.m_TimeManager.CurrTime, 0.15f);
    }

    [Fact]
    public void BombIceClearsTheCellsAroundIt()
    {
        // Four full rows put the bomb ice on the top row of the board, level 3, cells 18 to 23.
        GameManager game = Play.Board(test: cells => Column(cells, 3, BirdsMaker.Bomb) >= 0, rows: 4);
        Dictionary<int, BirdItem> cells = Play.Cells(game);
        int column = Column(cells, 3, BirdsMaker.Bomb);
        // Three A land on levels 4 to 6 of the bomb's column, clear, and break the bomb below
        // them.
        Play.Drop(game, Play.A, column, column);
        Play.Drop(game, Play.A, column);
        Play.Run(1f);
        // The bomb reaches one column to each side, clipped at the edges: for column 0, only
        // columns 0 and 1 are checked.
        for (int c = System.Math.Max(column - 1, 0); c <= System.Math.Min(column + 1, 5); c++)
        {
            // The tiles captured before the drops are checked: levels 2 and 3 around the bomb are
            // gone, levels 0 and 1 stay.
            Assert.True(cells[12 + c] == null && cells[18 + c] == null);
            Assert.True(cells[c] != null && cells[6 + c] != null);
        }
    }
}

public class FlowTests
{
    // Fills levels 3 to 7 with animals that never match, so the top level fills.
    static void FillToTheTop(GameManager game)
    {
        // Each level gets B and C in turns, and the next level swaps them, so no two neighbours
        // along a level or a column share a kind.
        for (int level = 3; level < 8; level++)
        {
            // Each Drop taps three columns and then runs 1 s.
            Play.Drop(game, level % 2 == 0 ? Play.B : Play.C, 0, 2, 4);
            Play.Drop(game, level % 2 == 0 ? Play.C : Play.B, 1, 3, 5);
        }
    }

    [Fact]
    public void BreakingTheLastIceLeadsToTheNextLevel()
    {
        // At most two plain ice above level 1, so few drops break them all.
        GameManager game = Play.Board(2);
        Dictionary<int, BirdItem> cells = Play.Cells(game);
        // After 45 s the clock is near 20 s, leaving room below the cap for the level-up time.
        Play.Run(45f);
        for (int c = 0; c < 6; c++)
        {
            // Three A in a column above the ice match and clear, breaking it; columns without
            // plain ice on level 2 are skipped.
            if (Play.PlainIce(cells[12 + c])) Play.Drop(game, Play.A, c, c, c);
            Play.Run(0.5f);
        }
        int count = Play.Cells(game).Count;
        float time = game.m_TimeManager.CurrTime;
        // One more drop after the last ice has broken, then the level change is checked.
        Play.Drop(game, Play.B, 5);
        Play.Run(1f);
        Assert.Equal("第 2 关", Play.Text("Label Level"));
        Assert.Contains("第 [ffff00]2[00ff00] 关", Play.Text("Label Level Up"));
        // The new level adds 45 s, less about 2 s played: from 20 s the clock reads near 63 s,
        // within 0.5 s.
        Assert.Equal(time + 45f - 2f, game.m_TimeManager.CurrTime, 0.5f);
        Assert.True(game.BirdTypeCount > 2);
        // The dropped B is one more tile, and the new level adds two rows, 12 cells.
        Assert.Equal(count + 1 + 12, Play.Cells(game).Count);
    }

    [Fact]
    public void ClockWarnsInTheLastTenSecondsAndEndsTheGame()
    {
        GameManager game = Play.Game();
        // Runs until 9.5 s are left, which the label truncates to 0:09.
        Play.Run(game.m_TimeManager.CurrTime - 9.5f);
        float time = game.m_TimeManager.CurrTime;
        Assert.Equal("0:09", Play.Text("Label Time"));
        UISlider slider = game.m_TimeManager.m_Slider;
        // The slider maps the clock onto 0.1 to 0.95; at 9.5 s the value lies between 0.224 (full
        // at 65 s) and 0.235 (full at 60 s).
        Assert.InRange(slider.sliderValue, 0.1f + 0.85f * time / 65f, 0.1f + 0.85f * time / 60f);
        // The time label follows the slider's thumb across.
        Assert.Equal(slider.thumb.localPosition.x, GameObject.Find("Label Time").transform.localPosition.x);
        // Once below about 9.2 s, the timer sprite tweens its colour and the Timer sound has
        // started.
        Play.Run(0.3f);
        Assert.True(GameObject.Find("Timer").GetComponent<TweenColor>().enabled);
        Assert.NotEqual(Color.white, GameObject.Find("Timer").GetComponent<UISprite>().color);
        Assert.Contains("Timer", AudioSource.started);
        Play.Run(10f);
        Assert.Equal(GameState.GameOver, game.GameState);
    }

    [Fact]
    public void FullTopLevelEndsTheGameAndSavesTheScore()
    {
        GameManager game = Play.Board();
        FillToTheTop(game);
        // Checked with no extra run: the last Drop's second is enough to end the game.
        Assert.Equal(GameState.GameOver, game.GameState);
        Play.Run(1f);
        Assert.Equal(0f, game.m_GameOver.transform.localPosition.y);
        int played = (int)game.m_TimeManager.UserTime;
        // Playing time is truncated to whole seconds and shown as m:ss, for example 75 s as 1:15.
        Assert.Equal(string.Format("{0}:{1:D2}", played / 60, played % 60), Play.Text("Label Over Time"));
        Assert.Equal("1", Play.Text("Label Over Level"));
        string score = Play.Text("Label Score");
        Assert.Equal(score, Play.Text("Label Over Score"));
        // The saved record is "level,score" under the key top1.
        Assert.Equal("1," + score, PlayerPrefs.GetString("top1", ""));
        Assert.True(Scenes.Click("Button Menu"));
        Play.Frames(2);
        Scenes.Click("Button Top");
        Play.Run(1f);
        // Going Menu, then Top, shows the record just saved as the first row.
        Assert.Equal("1. 第1关 " + score + "分", Play.Text("Label Top1"));
    }

    [Fact]
    public void PlayAgainStartsAFreshBoard()
    {
        GameManager game = Play.Board();
        FillToTheTop(game);
        Play.Run(1f);
        // The test keeps its old GameManager reference, so it relies on Again resetting that same
        // object.
        Assert.True(Scenes.Click("Button Again"));
        Play.Run(2f);
        Assert.Equal(GameState.Playing, game.GameState);
        Assert.Equal("第 1 关", Play.Text("Label Level"));
        Assert.Equal("0", Play.Text("Label Score"));
        // A fresh board has five rows of six, as at a new game.
        Assert.Equal(30, Play.Cells(game).Count);
        Assert.False(Scenes.OnScreen(game.m_GameOver.transform));
    }

    [Fact]
    public void PauseStopsTheGameAndAsksForTheAd()
    {
        GameManager game = Play.Game();
        StringWriter output = new StringWriter();
        // Console output is captured because the request for the ad is only seen as a printed
        // ShowPopAd.
        System.Console.SetOut(output);
        Scenes.Click("Button Pause");
        // Restores a console writer with AutoFlush so later output is not held back in a buffer.
        System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.Contains("ShowPopAd", output.ToString());
        Assert.Equal("继续", Play.Text("Label Pause"));
        float time = game.m_TimeManager.CurrTime;
        int count = Play.Cells(game).Count;
        Scenes.Tap(0);
        Play.Run(1f);
        // Exact equality: while paused the clock does not move at all and the tap adds no tile.
        Assert.Equal(time, game.m_TimeManager.CurrTime);
        Assert.Equal(count, Play.Cells(game).Count);
        Scenes.Click("Button Pause");
        Assert.Equal("暂停", Play.Text("Label Pause"));
        Scenes.Tap(0);
        Play.Run(1f);
        // After resuming, the same tap drops one tile and the clock runs again.
        Assert.True(game.m_TimeManager.CurrTime < time);
        Assert.Equal(count + 1, Play.Cells(game).Count);
    }

    [Fact]
    public void BackFromAPausedGameLeadsToAMenuThatPlaysOn()
    {
        Play.Game();
        Scenes.Click("Button Pause");
        Assert.True(Scenes.Click("Button Back"));
        Play.Frames(1);
        Assert.Equal("Menu", Application.loadedLevelName);
        // Play.Load is not called again, so nothing in the test restores Time.timeScale; the new
        // game must run of itself after the pause.
        Scenes.Click("Button Play");
        Play.Run(2f);
        Assert.Equal(GameState.Playing, Object.FindObjectOfType<GameManager>().GameState);
    }

    [Fact]
    public void EffectsAndFloatingLabelsRemoveThemselves()
    {
        GameManager game = Play.Board();
        // Three A land in a row on level 3 and clear during the Drop's own second.
        Play.Drop(game, Play.A, 0, 1, 2);
        Play.Run(0.2f);
        Assert.NotNull(GameObject.Find("Effect"));
        Assert.NotNull(GameObject.Find("Label Add Score"));
        Play.Run(1f);
        Assert.Null(GameObject.Find("Effect"));
        Assert.Null(GameObject.Find("Label Add Score"));
        // The Level Up label from the opening is gone by now as well.
        Assert.Null(GameObject.Find("Label Level Up"));
    }
}
