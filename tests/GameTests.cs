using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void NewGameAnnouncesLevelOneWithFiveRowsAndStartsTheClock()
    {
        Play.Load(2);
        GameManager game = Object.FindObjectOfType<GameManager>();
        Assert.Equal("1:05", Play.Text("Label Time"));
        Assert.Contains("第 [ffff00]1[00ff00] 关", Play.Text("Label Level Up"));
        Dictionary<int, BirdItem> cells = Play.Cells(game);
        Assert.Equal(30, cells.Count);
        int ice = 0;
        foreach (BirdItem bird in cells.Values) if (Play.PlainIce(bird) && bird.Index >= 12) ice++;
        Assert.Equal(string.Format("消除[ff0000]{0}[ffffff]个冰块过关", ice), Play.Text("Label Mission"));
        game = Play.Game();
        float time = game.m_TimeManager.CurrTime;
        Play.Run(1.05f);
        Assert.Equal(time - 1f, game.m_TimeManager.CurrTime, 0.05f);
        Assert.Equal(string.Format("{0}:{1:D2}", (int)(time - 1f) / 60, (int)(time - 1f) % 60), Play.Text("Label Time"));
        Assert.True(game.m_BirdReadyList[1].gameObject.activeInHierarchy);
        Assert.True(game.m_BirdReadyList[1].BirdType <= BirdsType.Birds2);
    }

    [Fact]
    public void TapDropsTheFrontAnimalIntoItsColumnAndMovesTheQueueOn()
    {
        GameManager game = Play.Board();
        game.m_BirdReadyList[0].SetType(Play.A);
        BirdsType next = game.m_BirdReadyList[1].BirdType;
        Scenes.Tap(4);
        Play.Run(1f);
        Assert.Equal(Play.A, Play.Cells(game)[3 * 6 + 4].BirdType);
        Assert.Equal(next, game.m_BirdReadyList[0].BirdType);
        Play.Drop(game, Play.B, 4);
        Play.Drop(game, Play.C, 4);
        Play.Drop(game, Play.B, 4);
        Play.Drop(game, Play.C, 4);
        Assert.Equal(Play.C, Play.Cells(game)[7 * 6 + 4].BirdType);
        next = game.m_BirdReadyList[0].BirdType;
        Scenes.Tap(4);
        Play.Run(1f);
        Assert.Equal(23, Play.Cells(game).Count);
        Assert.Equal(next, game.m_BirdReadyList[0].BirdType);
    }

    [Fact]
    public void ThreeJoinedShakeThenClearBreakingIceAndScoring()
    {
        GameManager game = Play.Board();
        Play.Drop(game, Play.A, 0, 1);
        Play.Drop(game, Play.B, 1);
        Play.Drop(game, Play.C, 1);
        Dictionary<int, BirdItem> before = Play.Cells(game);
        List<BirdItem> ice = new List<BirdItem>();
        for (int c = 0; c < 3; c++) if (Play.PlainIce(before[2 * 6 + c])) ice.Add(before[2 * 6 + c]);
        game.m_BirdReadyList[0].SetType(Play.A);
        Scenes.Tap(2);
        Play.Run(0.6f);
        Dictionary<int, BirdItem> cells = Play.Cells(game);
        Assert.Equal(BirdItem.BirdsState.Vibration, cells[3 * 6 + 2].BirdState);
        Assert.Equal(BirdItem.BirdsState.Vibration, cells[3 * 6 + 0].BirdState);
        long score = game.m_ScoreItem.Score;
        Play.Run(0.6f);
        Assert.True(cells[3 * 6 + 0] == null && cells[3 * 6 + 1] == null && cells[3 * 6 + 2] == null);
        Assert.All(ice, bird => Assert.True(bird == null));
        Assert.Equal((score + 40 * ice.Count).ToString(), Play.Text("Label Score"));
        Assert.Equal("[ffff00]+" + 40 * ice.Count + "分", Play.Text("Label Add Score"));
        Assert.True(before[4 * 6 + 1].Index < 4 * 6 + 1);
        Assert.Equal(before[4 * 6 + 1].Index + 6, before[5 * 6 + 1].Index);
    }

    [Fact]
    public void ClearsOfFourToSevenLeaveTheirPowerTile()
    {
        BirdsMaker[] makers = { BirdsMaker.Light, BirdsMaker.Fire, BirdsMaker.Lightning, BirdsMaker.Whirlwind };
        for (int size = 4; size <= 7; size++)
        {
            GameManager game = Play.Board();
            Play.Group(game, size);
            Assert.Equal("[00ff00]" + size + "连", Play.Text("Label Combo"));
            Play.Run(0.6f);
            List<BirdsMaker> found = new List<BirdsMaker>();
            foreach (BirdItem bird in Play.Cells(game).Values) if (bird.BirdMaker > BirdsMaker.Timer) found.Add(bird.BirdMaker);
            Assert.Equal(new[] { makers[size - 4] }, found);
        }
    }
}

public class IceTests
{
    static int Column(Dictionary<int, BirdItem> cells, int level, BirdsMaker maker)
    {
        for (int c = 0; c < 6; c++) if (cells[level * 6 + c].BirdType == BirdsType.BirdsIce && cells[level * 6 + c].BirdMaker == maker) return c;
        return -1;
    }

    [Fact]
    public void HourglassIceAddsTenSeconds()
    {
        GameManager game = Play.Board(test: cells => Column(cells, 2, BirdsMaker.Timer) >= 0);
        int column = Column(Play.Cells(game), 2, BirdsMaker.Timer);
        Play.Run(15f);
        Play.Drop(game, Play.A, column);
        Play.Drop(game, Play.A, column);
        float time = game.m_TimeManager.CurrTime;
        Play.Drop(game, Play.A, column);
        Assert.Equal(time - 1f + 10f, game.m_TimeManager.CurrTime, 0.15f);
    }

    [Fact]
    public void BombIceClearsTheBottomOfItsColumnAndTheTilesAboveFallInOrder()
    {
        GameManager game = Play.Board(test: cells => Column(cells, 4, BirdsMaker.Bomb) >= 0, rows: 5);
        Dictionary<int, BirdItem> cells = Play.Cells(game);
        int column = Column(cells, 4, BirdsMaker.Bomb);
        Play.Drop(game, Play.A, column, column);
        Play.Drop(game, Play.A, column);
        Play.Run(1f);
        for (int c = System.Math.Max(column - 1, 0); c <= System.Math.Min(column + 1, 5); c++)
        {
            Assert.True(cells[c] == null && cells[6 + c] == null);
            Assert.True(cells[12 + c].Index < cells[18 + c].Index);
        }
        int other = column < 3 ? 5 : 0;
        Assert.True(cells[other] != null && cells[6 + other] != null);
    }
}
