/*
 * Checks how matched groups and power tiles clear, using boards from Play.Board and groups from
 * Play.Group. Power tiles come from groups of A, so Trigger drops two more A on one and returns
 * the cells captured before, letting a test see which of those tiles were destroyed. Cells are
 * level * 6 + column, so neighbours and lines are checked with / 6 and % 6.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RuleTests
{
    // Two more of its kind dropped on the power tile clear it with them.
    static Dictionary<int, BirdItem> Trigger(GameManager game, int cell)
    {
        Dictionary<int, BirdItem> before = Play.Cells(game);
        AudioSource.started.Clear();
        // Both taps go to the power tile's column, cell % 6, and Drop runs 1 s before the extra
        // 0.5 s.
        Play.Drop(game, Play.A, cell % 6, cell % 6);
        Play.Run(0.5f);
        return before;
    }

    [Fact]
    public void NeighboursDoNotWrapAcrossTheBoardsEdges()
    {
        GameManager game = Play.Board();
        // A lands at 22 and 23, B at 18, then A at 24: one past 23 by index, but on the next level
        // at column 0.
        Play.Drop(game, Play.A, 4, 5);
        Play.Drop(game, Play.B, 0);
        Play.Drop(game, Play.A, 0);
        Play.Run(1f);
        Dictionary<int, BirdItem> cells = Play.Cells(game);
        // Had the edges wrapped, 22, 23 and 24 would have joined three; 24 stays A and 23 stays a
        // plain Node.
        Assert.Equal(Play.A, cells[4 * 6].BirdType);
        Assert.Equal(BirdItem.BirdsState.Node, cells[3 * 6 + 5].BirdState);
    }

    [Fact]
    public void LightAtTheLeftEdgeClearsItsCrossOnly()
    {
        GameManager game = Play.Board();
        // These drops leave A at 18, 24, 30 and 31, a group of four that makes Light in column 0.
        Play.Drop(game, Play.B, 1);
        Play.Drop(game, Play.A, 0);
        Play.Drop(game, Play.C, 1);
        Play.Drop(game, Play.A, 0, 1);
        Play.Drop(game, Play.A, 0);
        int light = Play.Power(game);
        Assert.Equal(0, light % 6);
        Dictionary<int, BirdItem> before = Trigger(game, light);
        // Light clears its own cell and the one to its right.
        Assert.True(before[light + 1] == null && before[light] == null);
        // Index light − 1 is column 5 of the level below, so the cross must not wrap there.
        Assert.True(before[light - 1] != null);
    }

    [Fact]
    public void FireClearsItsColumnDownAndBurstsAtTheBottom()
    {
        GameManager game = Play.Board();
        Play.Group(game, 5);
        Play.Run(0.6f);
        int fire = Play.Power(game);
        Dictionary<int, BirdItem> before = Trigger(game, fire);
        // Every cell from the fire down its column to level 0 is cleared.
        for (int cell = fire; cell >= 0; cell -= 6) Assert.True(before[cell] == null);
        // At the bottom it bursts over its column and one to each side on levels 0 and 1; two
        // columns over survives.
        for (int c = fire % 6 - 1; c <= fire % 6 + 1; c++) Assert.True(before[c] == null && before[6 + c] == null);
        Assert.True(before[fire % 6 + 2] != null);
        Assert.Contains("fire", AudioSource.started);
        Assert.Contains("bomb", AudioSource.started);
    }

    [Fact]
    public void LightningClearsItsLevelAndColumn()
    {
        // Boards with ice at cell 14, under the group's column, are skipped.
        GameManager game = Play.Board(test: cells => cells[2 * 6 + 2].BirdType != BirdsType.BirdsIce);
        Play.Group(game, 6);
        Play.Run(0.6f);
        int lightning = Play.Power(game);
        Assert.NotEqual(lightning / 6, lightning % 6);
        Dictionary<int, BirdItem> before = Trigger(game, lightning);
        foreach (KeyValuePair<int, BirdItem> cell in before)
        {
            // For example, Lightning at 26 (level 4, column 2) clears 24 to 29 and 2, 8, 14, 20
            // and 32.
            bool inLine = cell.Key / 6 == lightning / 6 || cell.Key % 6 == lightning % 6;
            // Only levels 0 to 5 are checked.
            if (cell.Key < 6 * 6) Assert.Equal(inLine, cell.Value == null);
        }
    }

    [Fact]
    public void WhirlwindClearsTheWholeBoardAndEndsTheLevel()
    {
        GameManager game = Play.Board();
        Play.Group(game, 7);
        Play.Run(0.6f);
        int whirlwind = Play.Power(game);
        // A marker tile elsewhere is marked again as the board flies: it keeps one animation.
        BirdItem marked = Play.Cells(game)[0];
        // Gives tile 0 a Light marker beforehand so the whirlwind marks an already marked tile.
        marked.SetMaker(BirdsMaker.Light, 1);
        long score = game.m_ScoreItem.Score;
        Dictionary<int, BirdItem> before = Trigger(game, whirlwind);
        Assert.Single(marked.m_SpriteMaker.GetComponentsInChildren<UISpriteAnimation>());
        // The whirlwind scores at least 480 over the score before it.
        Assert.True(game.m_ScoreItem.Score >= score + 480);
        Play.Run(1.5f);
        Assert.All(before.Values, bird => Assert.True(bird == null));
        // Clearing the board ends the level.
        Assert.Equal("第 2 关", Play.Text("Label Level"));
    }

    [Fact]
    public void APendingGroupSparesATileThatFellIntoACellItLost()
    {
        GameManager game = Play.Board(test: cells => cells[2 * 6 + 2].BirdType != BirdsType.BirdsIce);
        Play.Group(game, 6);
        Play.Run(0.6f);
        // Two more on the Lightning, then a group of three on its level that it clears first.
        BirdItem above = Play.Cells(game)[4 * 6 + 4];
        int lightning = Play.Power(game);
        foreach (int column in new[] { lightning % 6, lightning % 6, 5, 5 })
        {
            game.m_BirdReadyList[0].SetType(column == 5 ? Play.C : Play.A);
            Scenes.Tap(column);
        }
        Play.Run(2f);
        Assert.True(above != null);
        // It survives and sits one level lower, at cell 22.
        Assert.Equal(3 * 6 + 4, above.Index);
    }

    [Fact]
    public void TwoPendingGroupsThatShareACellClearAsOne()
    {
        GameManager game = Play.Board();
        Play.Drop(game, Play.A, 0, 1);
        game.m_BirdReadyList[0].SetType(Play.A);
        // The third A at 20 joins 18 and 19; the group is pending while it shakes.
        Scenes.Tap(2);
        Play.Run(0.4f);
        for (int i = 0; i < 2; i++)
        {
            game.m_BirdReadyList[0].SetType(Play.A);
            // Two more A land on 26 and 32 in column 2, making a second group that shares cell 20
            // with the first.
            Scenes.Tap(2);
        }
        // The first group clears 1.05 s after its tap, the second would 0.3 s later.
        Play.Run(0.75f);
        // One group of five gives Fire, so the two pending groups cleared as one.
        Assert.Equal(BirdsMaker.Fire, Play.Cells(game)[Play.Power(game)].BirdMaker);
    }

    [Fact]
    public void AddedTimeIsCappedByGameLevel()
    {
        TimeSlider timer = Play.Game().m_TimeManager;
        int[] levels = { 5, 15, 25, 45, 46 };
        for (int i = 0; i < levels.Length; i++)
        {
            // GameManager.GameLevel is a static field set straight from the test.
            GameManager.GameLevel = levels[i];
            timer.AddTime(1000f);
            // Each step raises the cap by 60: level 5 caps at 60 s, 15 at 120, 25 at 180, 45 at
            // 240 and 46 at 300.
            Assert.Equal(60f * (i + 1), timer.CurrTime);
        }
    }
}
