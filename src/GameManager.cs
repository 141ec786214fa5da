/*
 * Runs a round: it sets up score, board and timer, feeds a two-slot queue of upcoming bird types,
 * maps clicks to a horizontal box index, and reacts to state changes. Start captures the queue
 * slots' home positions and calls OnStartGame, which resets the round to Waiting with level 0. For
 * LevelLoading, ChangeNextState either builds the first board or raises difficulty, time and bird
 * count. For GameOver, it shows the result panel and saves the five best scores to PlayerPrefs.
 * The static GameLevel is shared with TimeSlider, whose AddTime caps depend on it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// Start sets Node and OnStartGame sets Waiting; clicks and the TimeSlider countdown act only in
/// Playing.
/// </summary>
public enum GameState
{
    Node,
    Waiting,
    ClearScreen,
    LevelLoading,
    Playing,
    GameOver,
}
public class GameManager : MonoBehaviour {

    /// <summary>
    /// Index 0 holds the next bird and index 1 the one after, so the list needs at least two
    /// entries.
    /// </summary>
    public List<BirdItem> m_BirdReadyList = new List<BirdItem>();
    public Transform m_ButtonStart;
    public ScorePlane m_ScoreItem;
    public EffectShow m_EffectShow;
    public BirdsManager m_BirdsManager;
    public TimeSlider m_TimeManager;
    public PlaneGameOver m_GameOver;
    /// <summary>
    /// Static difficulty counter: 0 on the first level, incremented on each later LevelLoading, and
    /// read by TimeSlider.AddTime for its caps.
    /// </summary>
    public static int GameLevel = 0;
    /// <summary>
    /// Home local positions of the ready birds, captured in Start and used as tween targets.
    /// </summary>
    Vector3[] m_ReadyBirdPosition;
    GameState m_GameState;
    /// <summary>
    /// Number of bird types the queue draws from; IntToBirdsType turns draws 0 to count-1 into
    /// Birds1 onward.
    /// </summary>
    int m_BirdTypeCount=2;
    public GameState GameState
    {
        get { return m_GameState; }
    }
    public int BirdTypeCount
    {
        get { return m_BirdTypeCount; }
        private set { m_BirdTypeCount = value; }
    }
    void Start () {
        // The GameLevel and m_ScoreItem.Level values set here are overwritten by OnStartGame at
        // the end of Start.
        GameLevel=1;
        m_GameState = GameState.Node;

        m_ButtonStart.gameObject.SetActive(true);
        m_ScoreItem.Level = 1;
        m_ScoreItem.Score = 0;
        m_ScoreItem.Mission = 0;

        m_BirdsManager.Install(this,m_EffectShow);
        // Install starts the timer's 0.1 s tick with 0 seconds on the clock; OnStartGame then sets
        // 65.
        m_TimeManager.Install(this, 0f);

        // Parks the game-over panel one screen height below the view.
        m_GameOver.transform.localPosition = new Vector3(0, -Screen.height, -300f);
        // These positions must be captured before OnStartGame, which offsets the birds and tweens
        // them back to these points.
        m_ReadyBirdPosition = new Vector3[m_BirdReadyList.Count];
        for (int i = 0; i < m_BirdReadyList.Count; ++i)
        {
            m_ReadyBirdPosition[i] = m_BirdReadyList[i].transform.localPosition;
            m_BirdReadyList[i].gameObject.SetActive(false);
        }
        OnStartGame();
	}
    void OnStartGame()
    {
        // Slides the game-over panel back below the screen when a round restarts.
        TweenPosition.Begin(m_GameOver.gameObject, 1f, new Vector3(0, -Screen.height, -300f));
        m_GameState = GameState.Waiting;
        m_ButtonStart.gameObject.SetActive(false);
        m_ScoreItem.Score = 0;
        m_ScoreItem.Level = 0;
        BirdTypeCount = 2;
        m_TimeManager.ResetTime(65f);
        // One ChangeNextReadyBird call per ready bird gives every slot a fresh random type. With
        // two slots, the first call puts a new type in slot 1, and the second moves it to slot 0
        // and draws another for slot 1.
        for (int i = 0; i < m_BirdReadyList.Count;++i )
        {
            m_BirdReadyList[i].gameObject.SetActive(true);
            ChangeNextReadyBird();
        }
        GameLevel = 0;
    }
    public void ChangeNextState(GameState _state)
    {
        if (_state == GameState.LevelLoading)
        {
            m_GameState=_state;
            // Level 0 means OnStartGame has just reset the round, so the first board is built
            // here.
            if (m_ScoreItem.Level == 0)
            {
                m_ScoreItem.Score = 0;
                m_ScoreItem.Level = 1;
                m_BirdsManager.ClearItems();
                m_BirdsManager.AddBirdsOnBottom(5);
                m_ScoreItem.Mission = m_BirdsManager.BirdsIceUpCount();
                m_EffectShow.ShowLevel(m_ScoreItem.Level);
                GameLevel = 0;

            }
            else
            {
                //下一关的规则：1.消除冰块任务
                m_TimeManager.AddTime(45f);
                // AddTime runs before GameLevel is incremented, so its cap uses the previous
                // level: going from GameLevel 5 to 6 still caps time at 60.
                m_ScoreItem.Level++;

                // GameLevel drives difficulty: each new level brings as many or more bird types.
                GameLevel++;

                // Tiers: GameLevel 1 to 5 gives 3 types, 6 to 10 gives 4, 11 to 15 gives 5, 16 to
                // 25 gives 6, and above 25 gives 7. For example, GameLevel 12 draws from 5 types.
                if (GameLevel == 1)
                {
                    BirdTypeCount = 3;   
                }
                if (GameLevel >= 2 && GameLevel <= 5)
                {
                    BirdTypeCount = 3;
                }
                if (GameLevel > 5 && GameLevel <= 10)
                {
                    BirdTypeCount = 4;
                }
                if (GameLevel > 10 && GameLevel <= 15)
                {
                    BirdTypeCount = 5;
                }            
                if (GameLevel > 15 && GameLevel <= 25)
                {
                    BirdTypeCount = 6;
                }                
                if (GameLevel > 25)
                {
                    BirdTypeCount = 7;
                }
                // With no ice left and at most 5 birds, it adds 3, 4 or 5 by tier (below 15, 15 to
                // 24, 25 and up). With no ice left and more birds, it adds 2, or 3 from level 15.
                // With any ice left, it adds 2. For example, GameLevel 20 with 8 birds and no ice
                // adds 3.
                int iceCount = m_BirdsManager.BirdsIceUpCount();
                if (iceCount == 0)
                {
                    if (m_BirdsManager.BirdsCount() <= 5)
                    {
                        if (GameLevel >= 25)
                        {
                            m_BirdsManager.AddBirdsOnBottom(5);
                        }
                        else if (GameLevel >= 15 && GameLevel < 25)
                        {
                            m_BirdsManager.AddBirdsOnBottom(4);
                        }
                        else
                        {
                            m_BirdsManager.AddBirdsOnBottom(3);
                        }
                    }
                    else
                    {
                        if(GameLevel >= 15)
                        {
                            m_BirdsManager.AddBirdsOnBottom(3);
                        }
                        else
                        {
                            m_BirdsManager.AddBirdsOnBottom(2);
                        }
                    }
                }
                else
                {
                    m_BirdsManager.AddBirdsOnBottom(2);
                }
                // The mission is the ice count after the new birds are added.
                m_ScoreItem.Mission = m_BirdsManager.BirdsIceUpCount();
                m_EffectShow.ShowLevel(m_ScoreItem.Level);
            }
        }
        else
        {
            m_GameState=_state;
            // Entering GameOver shows results and records the score; other states besides
            // LevelLoading only change m_GameState.
            if (m_GameState == GameState.GameOver)
            {
                // UserTime is truncated to whole seconds for the panel.
                m_GameOver.SetData(m_ScoreItem.Level, (int)m_TimeManager.UserTime, m_ScoreItem.Score);               
                // Tweens the panel from below the screen up to y 0.
                TweenPosition.Begin(m_GameOver.gameObject, 1f, new Vector3(0, 0, -300f));

                Top top = new Top();
                top.Level = m_ScoreItem.Level;
                top.Score = m_ScoreItem.Score;
                // The entry joins the static list that TopPanel.Start fills from PlayerPrefs. The
                // five highest scores are then written back as level,score under top1 to top5, the
                // format TopPanel.Start parses.
                TopPanel.tops.Add(top);
                List<Top> newTops = TopPanel.tops.OrderByDescending(items => items.Score).Take(5).ToList();
                Debug.Log(newTops.Count);
                for (int i = 0; i < newTops.Count; i++ )
                {
                    if (newTops[i] != null)
                    {
                        PlayerPrefs.SetString("top"+(i + 1).ToString(), newTops[i].Level.ToString()+","+newTops[i].Score.ToString());
                    }
                }
                
            }
        }
    }
    void OnGameColliderClick(GameObject _obj)
    {

        if (this.GameState != GameState.Playing)
        {
            return;
        }
        // Converts the last touch to world space through the UI camera, then into m_BoxRoot's
        // local space.
        Vector3 Pos = UICamera.currentCamera.ScreenToWorldPoint(UICamera.lastTouchPosition);
        Vector3 p = m_BirdsManager.m_BoxRoot.InverseTransformPoint(Pos);
     

        // Box i is centered at x = i * width, so adding half a width and dividing maps each box's
        // span to i. For example, width 80 and x 100 give (100 + 40) / 80 = 1.75, truncated to
        // index 1.
        int index=(int)((p.x+m_BirdsManager.m_BoxWidth*0.5f)/m_BirdsManager.m_BoxWidth);
        m_BirdsManager.OnClickAddBird(index);
    }
    /// <summary>
    /// Returns the type in slot 0, promotes slot 1's type into slot 0, and gives slot 1 a random
    /// type from the first m_BirdTypeCount kinds.
    /// </summary>
    public BirdsType ChangeNextReadyBird()
    {
        BirdsType bird = m_BirdReadyList[0].BirdType;
        m_BirdReadyList[0].SetType(m_BirdReadyList[1].BirdType);
        int newIndex = Random.Range(0,m_BirdTypeCount);
        m_BirdReadyList[1].SetType(IntToBirdsType(newIndex));
        // Each bird is set half a box width off its home, slot 0 to the right and slot 1 below,
        // then tweened back in 0.2 s so the queue appears to slide.
        m_BirdReadyList[0].transform.localPosition=m_ReadyBirdPosition[0]+Vector3.right*(m_BirdsManager.m_BoxWidth*0.5f);
        m_BirdReadyList[1].transform.localPosition = m_ReadyBirdPosition[1] + Vector3.down * (m_BirdsManager.m_BoxWidth * 0.5f);
        TweenPosition.Begin(m_BirdReadyList[0].gameObject, 0.2f, m_ReadyBirdPosition[0]);
        TweenPosition.Begin(m_BirdReadyList[1].gameObject, 0.2f, m_ReadyBirdPosition[1]);
        return bird;
    }
    /// <summary>
    /// Maps -1 to BirdsIce and 0 through 6 to Birds1 through Birds7; any other value yields Birds7.
    /// </summary>
    public static BirdsType IntToBirdsType(int _index)
    {
        BirdsType bird=BirdsType.Birds1;
        switch (_index)
        {
            case -1:
                bird = BirdsType.BirdsIce;
                break;
            case 0:
                bird = BirdsType.Birds1;
                break;
            case 1:
                bird = BirdsType.Birds2;
                break;
            case 2:
                bird = BirdsType.Birds3;
                break;

            case 3:
                bird = BirdsType.Birds4;
                break;
            case 4:
                bird = BirdsType.Birds5;
                break;
            case 5:
                bird = BirdsType.Birds6;
                break;
            case 6:
                bird = BirdsType.Birds7;
                break;
            default:
                bird = BirdsType.Birds7;
                break;
        }
        return bird;
    }
}
