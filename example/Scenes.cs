// The host's part of the game's three scenes, built in code as the game's scene files would lay
// them out, over the Unity and NGUI stand-ins in stubs/. There is no art: sprites are blank.
// The tests build their scenes with this same code.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds each scene's objects in code, and acts as a finger for the host: Click and Tap turn a
/// name or a column into a screen point and hand it to UICamera.Click.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Distance in world units between neighbouring board slots; BirdsManager is given it, and both
    /// Tap and the Input Collider are placed with it.
    /// </summary>
    public const float BoxWidth = 55f;
    /// <summary>
    /// Six columns 55 apart, starting here, run from x -137.5 to 137.5, centred on 0, since -137.5
    /// is -2.5 * 55.
    /// </summary>
    static readonly Vector3 BoardPosition = new Vector3(-137.5f, -200f, 0f);
    /// <summary>
    /// Print lists these by name, because they carry no BoxCollider.
    /// </summary>
    public static readonly string[] Panels = { "topPanel", "helpPanel", "quitPanel", "AdPanel", "Panel GameOver" };

    /// <summary>
    /// Each builder is handed to Application with its scene index and name; Program loads index 0.
    /// </summary>
    public static void Register()
    {
        Application.AddScene(0, "Menu", BuildMenu);
        Application.AddScene(1, "Jump", () => Add("Jump", UiRoot(), 0, 0).AddComponent<Jump>());
        Application.AddScene(2, "Image", BuildGame);
    }

    /// <summary>A finger on the button of that name, where it shows on screen; false if it isn't there.</summary>
    public static bool Click(string name)
    {
        GameObject button = GameObject.Find(name);
        // Find sees only active objects, and a button whose position lies outside the screen
        // rectangle is refused, so a panel moved out of view takes its buttons out of reach.
        if (button == null || button.GetComponent<BoxCollider>() == null || !OnScreen(button.transform)) return false;
        // UICamera.Click needs an object that has both a UICamera and a Camera, which UiRoot makes
        // in every scene.
        UICamera.Click(button, Object.FindObjectOfType<Camera>().WorldToScreenPoint(button.transform.position));
        return true;
    }

    /// <summary>A finger on the board over column 0 to 5, through the camera and the Input Collider.</summary>
    public static void Tap(int column)
    {
        GameObject input = GameObject.Find("Input Collider");
        // Scenes without an Input Collider, or with it inactive, ignore taps.
        if (input == null) return;
        // Aims at the middle height of the eight rows: with the root at the origin, column 2 gives
        // (-137.5 + 110, -200 + 192.5) = (-27.5, -7.5).
        Vector3 world = GameObject.Find("Board").transform.position + new Vector3(column * BoxWidth, 3.5f * BoxWidth, 0f);
        UICamera.Click(input, Object.FindObjectOfType<Camera>().WorldToScreenPoint(world));
    }

    public static bool OnScreen(Transform t)
    {
        Vector3 p = Object.FindObjectOfType<Camera>().WorldToScreenPoint(t.position);
        return p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
    }

    static void BuildMenu()
    {
        Transform root = UiRoot();
        // MainPage is given its panels as fields; each one starts outside the view: top at y
        // -1000, help at x -1000, quit at y 1000 and ad at x 1000, all with negative z.
        GameObject main = Add("MainPage", root, 0, 0);
        MainPage page = main.AddComponent<MainPage>();
        // Disabled while building, so it is not noted as a started sound; switching it on later
        // adds it to AudioSource.started.
        main.AddComponent<AudioSource>().enabled = false;
        page.topPanel = Add("topPanel", root, 0, -1000, -1);
        TopPanel top = page.topPanel.AddComponent<TopPanel>();
        top.TopList = new List<UILabel>();
        // Labels Label Top1 to Label Top5 sit at y 120, 60, 0, -60 and -120 (180 - 60 * i).
        for (int i = 1; i <= 5; i++) top.TopList.Add(Label("Label Top" + i, page.topPanel.transform, 0, 180 - 60 * i));
        page.helpPanel = Add("helpPanel", root, -1000, -50, -1);
        page.quitPanel = Add("quitPanel", root, 0, 1000, -5);
        // The function name is sent by name to the target's behaviours, so the string has to match
        // the method exactly.
        Button("Button Quit", page.quitPanel.transform, -80, -60, main, "Quit");
        Button("Button NotQuit", page.quitPanel.transform, 80, -60, main, "NotQuit");
        page.AdPanel = Add("AdPanel", root, 1000, 0, -5);
        foreach (GameObject panel in new[] { page.topPanel, page.helpPanel, page.quitPanel, page.AdPanel }) panel.AddComponent<UISprite>();
        Button("Button Play", root, 0, 0, main, "Play");
        Button("Button Top", root, -150, -300, main, "ShowTop");
        Button("Button Help", root, -50, -300, main, "ShowHelp");
        Button("Button Ad", root, 50, -300, main, "ShowAdPacnel");
        // This sprite's colour is what Print shows as the red or white audio icon.
        page.audio = Button("Button Audio", root, 150, -300, main, "Audio").AddComponent<UISprite>();
    }

    static void BuildGame()
    {
        Transform root = UiRoot();
        Transform prefabs = Add("Prefabs", root, 0, 0).transform;
        // Switching off the Prefabs parent hides the templates from Find, FindObjectOfType and
        // GetComponentsInChildren, while copies of them come out active because each template
        // itself stays active.
        prefabs.gameObject.SetActive(false);
        GameObject game = Add("GameManager", root, 0, 0);
        GameManager manager = game.AddComponent<GameManager>();

        GameObject board = Add("Board", root, BoardPosition.x, BoardPosition.y);
        manager.m_BirdsManager = Add("BirdsManager", root, 0, 0).AddComponent<BirdsManager>();
        // Birds are placed under Board, which is the tree Print reads the board from.
        manager.m_BirdsManager.m_BoxRoot = board.transform;
        manager.m_BirdsManager.m_BirdPrefab = Bird("Bird", prefabs, 0, 0).gameObject;
        manager.m_BirdsManager.m_BoxWidth = BoxWidth;
        // Centred on the 6 by 8 board at (-137.5 + 2.5 * 55, -200 + 3.5 * 55) = (0, -7.5); clicks
        // on it go to OnGameColliderClick on GameManager.
        Button("Input Collider", root, BoardPosition.x + 2.5f * BoxWidth, BoardPosition.y + 3.5f * BoxWidth, game, "OnGameColliderClick");

        GameObject fx = Add("EffectShow", root, BoardPosition.x, BoardPosition.y);
        EffectShow effects = manager.m_EffectShow = fx.AddComponent<EffectShow>();
        effects.intoWater = Sound("intoWater", fx);
        effects.baseNormal = Sound("baseNormal", fx);
        effects.bomb = Sound("bomb", fx);
        effects.fire = Sound("fire", fx);
        effects.lightning = Sound("lightning", fx);
        effects.wind = Sound("wind", fx);
        effects.icebreak = Sound("icebreak", fx);
        effects.gamemusic = Sound("gamemusic", fx);
        // The music starts switched off, so it only shows among the sounds once something enables
        // it.
        effects.gamemusic.enabled = false;
        for (int i = 1; i <= 3; i++) effects.birdadd.Add(Sound("birdadd" + i, fx));
        effects.m_PrefabLevel = Floating("Label Level Up", prefabs);
        effects.m_PrefabScore = Floating("Label Add Score", prefabs);
        effects.m_PrefabDelete = Floating("Label Combo", prefabs);
        effects.m_EffectDelete = Add("Effect", prefabs, 0, 0);
        effects.m_LightningCol = Add("Lightning Col", prefabs, 0, 0);
        effects.m_LightningRow = Add("Lightning Row", prefabs, 0, 0);
        foreach (GameObject art in new[] { effects.m_EffectDelete, effects.m_LightningCol, effects.m_LightningRow }) art.AddComponent<UISprite>();

        GameObject timer = Add("Timer", root, -100, 300);
        manager.m_TimeManager = timer.AddComponent<TimeSlider>();
        timer.AddComponent<UISprite>();
        // A PingPong swing of the timer sprite's colour, half a second each way, from white to red
        // by TweenColor's defaults; it stays off until enabled.
        TweenColor swing = timer.AddComponent<TweenColor>();
        swing.style = UITweener.Style.PingPong;
        swing.duration = 0.5f;
        swing.enabled = false;
        manager.m_TimeManager.dangerousSound = timer.AddComponent<AudioSource>();
        manager.m_TimeManager.dangerousSound.enabled = false;
        manager.m_TimeManager.m_LabelTime = Label("Label Time", timer.transform, 0, 0);
        // Setting sliderValue moves the thumb and sends OnSliderChange to the timer object, so
        // both thumb and eventReceiver have to be set here.
        UISlider slider = manager.m_TimeManager.m_Slider = Add("Slider", timer.transform, 0, 0).AddComponent<UISlider>();
        slider.thumb = Add("Thumb", slider.transform, 0, 0).transform;
        slider.eventReceiver = timer;

        manager.m_ScoreItem = Add("ScorePlane", root, 0, 360).AddComponent<ScorePlane>();
        manager.m_ScoreItem.m_LabelLevel = Label("Label Level", manager.m_ScoreItem.transform, -150, 0);
        manager.m_ScoreItem.m_LabelScore = Label("Label Score", manager.m_ScoreItem.transform, 0, 0);
        manager.m_ScoreItem.m_LabelMission = Label("Label Mission", manager.m_ScoreItem.transform, 0, -40);

        GameObject menu = Add("MenuManager", root, 0, 0);
        MenuManager menuManager = menu.AddComponent<MenuManager>();
        menuManager.buttonName = Label("Label Pause", Button("Button Pause", root, 180, 300, menu, "Pause").transform, 0, 0);
        menuManager.buttonName.text = "暂停";
        Button("Button Back", root, -200, 360, menu, "Back");

        // Starts one screen height below the root, out of view, at z -300.
        manager.m_GameOver = Add("Panel GameOver", root, 0, -Screen.height, -300).AddComponent<PlaneGameOver>();
        manager.m_GameOver.gameObject.AddComponent<UISprite>();
        manager.m_GameOver.m_LabelLevel = Label("Label Over Level", manager.m_GameOver.transform, 0, 100);
        manager.m_GameOver.m_LabelTime = Label("Label Over Time", manager.m_GameOver.transform, 0, 50);
        manager.m_GameOver.m_LabelScore = Label("Label Over Score", manager.m_GameOver.transform, 0, 0);
        Button("Button Again", manager.m_GameOver.transform, -80, -100, game, "OnStartGame");
        Button("Button Menu", manager.m_GameOver.transform, 80, -100, menu, "Back");

        // Print reads entries 0 and 1 as the next bird and the one after, so the order of these
        // two adds matters.
        manager.m_BirdReadyList.Add(Bird("Ready Bird 0", root, 200, 150));
        manager.m_BirdReadyList.Add(Bird("Ready Bird 1", root, 200, 220));
        manager.m_ButtonStart = Add("Button Start", root, 0, 0).transform;
    }

    /// <summary>
    /// Every scene gets its own root with a camera at its origin, so the root's centre lands at the
    /// centre of the screen.
    /// </summary>
    static Transform UiRoot()
    {
        Transform root = new GameObject("UI Root").transform;
        GameObject camera = Add("Camera", root, 0, 0);
        camera.AddComponent<Camera>();
        camera.AddComponent<UICamera>();
        return root;
    }

    static GameObject Add(string name, Transform parent, float x, float y, float z = 0f)
    {
        GameObject go = new GameObject(name);
        // The parent is set before the position, so the given x, y and z are local to the parent.
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject Button(string name, Transform parent, float x, float y, GameObject target, string function)
    {
        GameObject go = Add(name, parent, x, y);
        // The collider makes the object clickable and listed by Print; UIButtonMessage passes the
        // click on to the target's function, with the button as the argument.
        go.AddComponent<BoxCollider>();
        UIButtonMessage message = go.AddComponent<UIButtonMessage>();
        message.target = target;
        message.functionName = function;
        return go;
    }

    static UILabel Label(string name, Transform parent, float x, float y)
    {
        return Add(name, parent, x, y).AddComponent<UILabel>();
    }

    static GameObject Floating(string name, Transform parent)
    {
        GameObject go = Label(name, parent, 0, 0).gameObject;
        go.AddComponent<MessageLabel>();
        return go;
    }

    static AudioSource Sound(string name, GameObject parent)
    {
        return Add(name, parent.transform, 0, 0).AddComponent<AudioSource>();
    }

    /// <summary>
    /// The children are named Bg, Item, Maker and Level; Cell in Program reads Item's sprite name
    /// and Level's text.
    /// </summary>
    static BirdItem Bird(string name, Transform parent, float x, float y)
    {
        GameObject go = Add(name, parent, x, y);
        BirdItem bird = go.AddComponent<BirdItem>();
        bird.m_SpriteBg = Add("Bg", go.transform, 0, 0).AddComponent<UISprite>();
        bird.m_SpriteItem = Add("Item", go.transform, 0, 0).AddComponent<UISprite>();
        bird.m_SpriteMaker = Add("Maker", go.transform, 0, 0).AddComponent<UISprite>();
        bird.m_LabelTest = Label("Level", go.transform, 0, -20);
        return bird;
    }
}
