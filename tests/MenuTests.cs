/*
 * Drives the menu scene through clicks, the back key and frames, and checks where its panels
 * slide, what the leaderboard lists, and how the sound setting and the way into the game behave.
 * Panels are judged by their local positions after a second of sliding. Saved settings start
 * empty, except where a test reloads with keepPrefs to see what was written.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
    static Vector3 At(string name)
    {
        return GameObject.Find(name).transform.localPosition;
    }

    [Fact]
    public void PanelsSlideInAndOutOneAtATimeAndCoverPlay()
    {
        // Each panel that opens pushes the one before out, and while the top or help panel covers
        // it the Play button's collider is off.
        Play.Load(0);
        Assert.True(Scenes.Click("Button Top"));
        Play.Run(1f);
        Assert.Equal(-50f, At("topPanel").y);
        Assert.False(GameObject.Find("Button Play").GetComponent<BoxCollider>().enabled);
        Scenes.Click("Button Help");
        Play.Run(1f);
        Assert.Equal(-1000f, At("topPanel").y);
        Assert.Equal(0f, At("helpPanel").x);
        Scenes.Click("Button Ad");
        Play.Run(1f);
        Assert.Equal(-1000f, At("helpPanel").x);
        Assert.Equal(0f, At("AdPanel").x);
        // With only the Ad panel open, Play is clickable again.
        Assert.True(GameObject.Find("Button Play").GetComponent<BoxCollider>().enabled);
        Scenes.Click("Button Ad");
        Play.Run(1f);
        Assert.Equal(1000f, At("AdPanel").x);
    }

    [Fact]
    public void LeaderboardListsTheBestFiveByScore()
    {
        Play.Load(0);
        // Records are "level,score"; the scene is then reloaded with these settings kept so the
        // menu reads them.
        PlayerPrefs.SetString("top1", "2,300");
        PlayerPrefs.SetString("top2", "5,900");
        PlayerPrefs.SetString("top3", "1,50");
        Play.Load(0, true);
        Scenes.Click("Button Top");
        Play.Run(1f);
        // Rows are ordered by score, not level, and an unused fifth row shows level 0 and score 0.
        Assert.Equal("1. 第5关 900分", Play.Text("Label Top1"));
        Assert.Equal("2. 第2关 300分", Play.Text("Label Top2"));
        Assert.Equal("3. 第1关 50分", Play.Text("Label Top3"));
        Assert.Equal("5. 第0关 0分", Play.Text("Label Top5"));
    }

    [Fact]
    public void BackKeyOpensAndClosesTheQuitPanelAndQuitEnds()
    {
        Play.Load(0);
        // The key press is seen by GetKeyDown during the next frame.
        Input.PressKey(KeyCode.Escape);
        Play.Run(1f);
        Assert.Equal(20f, At("quitPanel").y);
        Input.PressKey(KeyCode.Escape);
        // Closing takes a little longer than a second, hence 1.1 s.
        Play.Run(1.1f);
        Assert.Equal(1000f, At("quitPanel").y);
        Input.PressKey(KeyCode.Escape);
        Play.Run(1f);
        Assert.True(Scenes.Click("Button NotQuit"));
        Play.Run(1.1f);
        Assert.Equal(1000f, At("quitPanel").y);
        Input.PressKey(KeyCode.Escape);
        Play.Run(1f);
        Assert.False(Application.hasQuit);
        Scenes.Click("Button Quit");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void SoundSwitchIsSavedAndSilencesTheGame()
    {
        Play.Load(0);
        Scenes.Click("Button Audio");
        Play.Frames(1);
        Assert.Equal(Color.red, GameObject.Find("Button Audio").GetComponent<UISprite>().color);
        Assert.False(GameObject.Find("MainPage").GetComponent<AudioSource>().enabled);
        // Setting FilePath drops the stub's cached values, so the game reads the sound setting
        // back from the file, proving it was saved.
        PlayerPrefs.FilePath = PlayerPrefs.FilePath;
        GameManager game = Play.Game(true);
        Play.Drop(game, Play.A, 0, 1, 2);
        Play.Run(1f);
        // With sound off, clearing a group starts no sound.
        Assert.Empty(AudioSource.started);
        Play.Load(0, true);
        Assert.Equal(Color.red, GameObject.Find("Button Audio").GetComponent<UISprite>().color);
        Scenes.Click("Button Audio");
        Play.Frames(1);
        Assert.Equal(Color.white, GameObject.Find("Button Audio").GetComponent<UISprite>().color);
        // Turning sound back on starts the menu's own music.
        Assert.Contains("MainPage", AudioSource.started);
    }

    [Fact]
    public void PlayLeadsThroughJumpToTheGame()
    {
        Play.Load(0);
        Scenes.Click("Button Play");
        // One frame after Play the Jump scene is loaded, and two more reach the game scene, Image.
        Play.Frames(1);
        Assert.Equal("Jump", Application.loadedLevelName);
        Play.Frames(2);
        Assert.Equal("Image", Application.loadedLevelName);
        Assert.NotNull(Object.FindObjectOfType<GameManager>());
    }
}
