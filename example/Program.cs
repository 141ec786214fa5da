// The start: loads scene 0 as the engine would, then reads one command a line, runs it and prints
// the screen as text. There is no renderer and no sound device.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Game time advanced by each Run step, so thirty frames make one second: "wait 0.5" runs
    /// Math.Round(0.5 / (1/30)) = 15 frames.
    /// </summary>
    const float Frame = 1f / 30f;

    public static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        Scenes.Register();
        Application.LoadLevel(0);
        // Scene 0 is stepped through two frames before the first screen is printed.
        Run(2);
        Print();
        string line;
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            // Splitting into at most two parts keeps the rest of the line as one argument, so
            // "click Button Play" gives the command "click" and the name "Button Play".
            string[] words = line.Trim().Split(' ', 2);
            string arg = words.Length > 1 ? words[1].Trim() : "";
            int column;
            float seconds;
            if (words[0] == "quit") break;
            if (words[0] == "click" && arg != "")
            {
                // A click on a missing button still runs a frame and prints the screen.
                if (!Scenes.Click(arg)) Console.WriteLine("no button \"" + arg + "\" on screen");
                Run(1);
            }
            else if (words[0] == "tap" && int.TryParse(arg, out column) && column >= 0 && column < 6)
            {
                Scenes.Tap(column);
                Run(1);
            }
            else if (words[0] == "back")
            {
                Input.PressKey(KeyCode.Escape);
                Run(1);
            }
            else if (words[0] == "wait" && float.TryParse(arg, out seconds))
            {
                // A negative time gives a negative count, so Run steps no frames, but the screen
                // is still printed.
                Run((int)Math.Round(seconds / Frame));
            }
            else
            {
                // An unknown or incomplete command, or a tap outside 0 to 5, only prints the usage
                // line, and a blank line prints nothing; continue skips both the frame and the
                // screen.
                if (words[0] != "") Console.WriteLine("commands: click NAME | tap 0-5 | back | wait SECONDS | quit");
                continue;
            }
            if (!Application.hasQuit) Print();
        }
    }

    static void Run(int frames)
    {
        for (int i = 0; i < frames && !Application.hasQuit; i++) Application.RunFrame(Frame);
    }

    static void Print()
    {
        Transform root = GameObject.Find("UI Root").transform;
        StringBuilder screen = new StringBuilder("---- " + Application.loadedLevelName + " ----\n");
        List<string> shown = new List<string>();
        foreach (Transform t in root.GetComponentsInChildren<Transform>())
        {
            // Buttons are picked out by their BoxCollider and panels by name, and only those whose
            // position falls inside the screen rectangle are listed, so a panel parked far outside
            // the view is left out.
            if (Scenes.OnScreen(t) && (Array.IndexOf(Scenes.Panels, t.name) >= 0 || t.GetComponent<BoxCollider>() != null)) shown.Add(t.name);
        }
        screen.Append("on screen: " + string.Join(", ", shown) + "\n");
        foreach (UILabel label in root.GetComponentsInChildren<UILabel>())
        {
            // Labels directly under a bird are skipped, since the board rows below already show
            // each bird's level.
            if (label.enabled && Scenes.OnScreen(label.transform) && label.transform.parent.GetComponent<BirdItem>() == null)
            {
                // Removes colour tags of six hex digits in square brackets, such as [ff0000], so
                // only the words remain.
                screen.Append(label.name + ": " + Regex.Replace(label.text, @"\[[0-9a-fA-F]{6}\]", "") + "\n");
            }
        }
        GameObject audio = GameObject.Find("Button Audio");
        if (audio != null) screen.Append("audio icon: " + (audio.GetComponent<UISprite>().color == Color.red ? "red" : "white") + "\n");
        GameManager game = UnityEngine.Object.FindObjectOfType<GameManager>();
        if (game != null)
        {
            screen.Append("state: " + game.GameState + "   next: " + Cell(game.m_BirdReadyList[0]) + " then " + Cell(game.m_BirdReadyList[1]) + "\n");
            Dictionary<int, BirdItem> board = new Dictionary<int, BirdItem>();
            // Index is the bird's board slot; if two birds share a slot, the later one in child
            // order wins.
            foreach (BirdItem bird in game.m_BirdsManager.m_BoxRoot.GetComponentsInChildren<BirdItem>()) board[bird.Index] = bird;
            // Rows print from level 7 down to 0, so level 0 is the bottom line; the slot is level
            // * 6 + col, e.g. level 2, column 3 is slot 15.
            for (int level = 7; level >= 0; level--)
            {
                screen.Append(level + " |");
                for (int col = 0; col < 6; col++)
                {
                    BirdItem bird;
                    string cell = board.TryGetValue(level * 6 + col, out bird) ? Cell(bird) : ".";
                    // Pads every cell to 13 terminal columns: a cell of two wide characters has
                    // length 2 but fills 4 columns, so padding to 11 characters adds 9 spaces, and
                    // 4 + 9 = 13.
                    screen.Append(cell.PadRight(13 - Wide(cell)));
                }
                screen.Append("\n");
            }
        }
        if (AudioSource.started.Count > 0) screen.Append("sounds: " + string.Join(", ", AudioSource.started) + "\n");
        // Clearing after each print means every screen lists only the sounds started since the one
        // before.
        AudioSource.started.Clear();
        Console.Write(screen);
    }

    // Its animal or ice, its maker and its level; * while it shakes before clearing.
    static string Cell(BirdItem bird)
    {
        string cell = bird.m_SpriteItem.spriteName;
        // Only makers ordered after Timer in BirdsMaker are shown, as a plus sign and the maker's
        // name.
        if (bird.BirdMaker > BirdsMaker.Timer) cell += "+" + bird.BirdMaker;
        return cell + bird.m_LabelTest.text + (bird.BirdState == BirdItem.BirdsState.Vibration ? "*" : "");
    }

    // The Chinese characters take two columns of a terminal.
    static int Wide(string text)
    {
        int wide = 0;
        // Every character from U+1100 up counts as wide, adding one column each.
        foreach (char c in text) if (c >= 0x1100) wide++;
        return wide;
    }
}
