/*
 * Counts down the round time and shows it as a label and slider. Install starts a 0.1 s
 * InvokeRepeating tick. While GameManager is Playing, each tick moves 0.1 s from CurrTime to
 * UserTime and ends the game at zero. Every CurrTime assignment refreshes the label and slider.
 * AddTime extends the clock within caps set by GameManager.GameLevel, and Update flashes the bar
 * and plays a warning sound in the last 10 seconds.
 */
using UnityEngine;

public class TimeSlider : MonoBehaviour
{

    public UILabel m_LabelTime;
    public UISlider m_Slider;

    GameManager m_GameManager;
    float m_CurrTime;
    /// <summary>
    /// Scale of the slider. AddTime raises it when the clock goes past it, and the slider formula
    /// never treats it as below 60.
    /// </summary>
    float m_CurrTimeMax = 60f;
    TweenColor tweenColor;
    public AudioSource dangerousSound;
    public float CurrTime
    {
        get { return m_CurrTime; }
        set
        {
            m_CurrTime = value;
            // The label shows whole seconds: 125.7 becomes 125, shown as 2:05.
            int totalSeconds = (int)m_CurrTime;
            int minute = totalSeconds / 60;
            int second = totalSeconds % 60;
            m_LabelTime.text = string.Format("{0}:{1:D2}", minute, second);
            // Fills from 0.1 up to 0.95 at the max. For example, 30 s against a 65 s max gives 0.1
            // + 0.85 * 30/65, about 0.49; negative times clamp to 0.1.
            m_Slider.sliderValue = 0.1f+Mathf.Max(0f, 0.85f * (m_CurrTime / Mathf.Max(m_CurrTimeMax, 60f)));
        }
    }
    float m_UserTime;
    public float UserTime
    {
        get { return m_UserTime; }
        private set { m_UserTime = value; }
    }
    // Use this for initialization
    void Start () {
        tweenColor = this.gameObject.GetComponent<TweenColor>();
        // Replaces any inspector value with this object's AudioSource.
        dangerousSound = this.gameObject.GetComponent<AudioSource>();
    }
    void Update()
    {
        // The warning is on only for 0 < time <= 10; at exactly 0 and above 10 the sprite color is
        // reset to white.
        if(CurrTime > 0 && CurrTime <= 10) 
        {
           this.tweenColor.enabled = true;
           if (EffectShow.EnableMusic)
           {
               dangerousSound.enabled = true;
           }
        }
        else
        {          
            this.gameObject.GetComponentInChildren<UISprite>().color = Color.white;
            this.tweenColor.enabled = false;
            dangerousSound.enabled = false;
        }
    }
    public void Install(GameManager _game, float _time)
    {
        m_GameManager = _game;
        CurrTime = _time;
        InvokeRepeating("UpdateTimer", 0.1f, 0.1f);
        // Overrides the slider value the CurrTime setter just computed.
        m_Slider.sliderValue = 0.1f;
    }
    public void ResetTime(float _time)
    {
        m_CurrTimeMax = _time;
        CurrTime = _time;
        UserTime = 0;
        
    }
    public void AddTime(float _time)
    {
        // The max grows with the added time, then both values are capped by tier: GameLevel up to
        // 5 at 60 s, 6 to 15 at 120, 16 to 25 at 180, 26 to 45 at 240, and above 45 at 300. For
        // example, GameLevel 3 with 30 s left and 45 added gives 75, cut to 60.
        if (CurrTime + _time > m_CurrTimeMax)
        {
            m_CurrTimeMax = CurrTime + _time;
        }
        CurrTime += _time;
        if (GameManager.GameLevel <= 5)
        {
            if (m_CurrTimeMax > 60)
            {
                m_CurrTimeMax = 60;
            }
            if (CurrTime > 60)
            {
                CurrTime = 60;
            }
        }
        if (GameManager.GameLevel > 5 && GameManager.GameLevel <= 15)
        {
            if (m_CurrTimeMax > 120)
            {
                m_CurrTimeMax = 120;
            }
            if (CurrTime > 120)
            {
                CurrTime = 120;
            }
        }
        if (GameManager.GameLevel > 15 && GameManager.GameLevel <= 25)
        {
            if (m_CurrTimeMax > 180)
            {
                m_CurrTimeMax = 180;
            }
            if (CurrTime > 180)
            {
                CurrTime = 180;
            }
        }
        if (GameManager.GameLevel > 25 && GameManager.GameLevel <= 45)
        {
            if (m_CurrTimeMax > 240)
            {
                m_CurrTimeMax = 240;
            }
            if (CurrTime > 240)
            {
                CurrTime = 240;
            }
        }
        if (GameManager.GameLevel > 45)
        {
            if (m_CurrTimeMax > 300)
            {
                m_CurrTimeMax = 300;
            }
            if (CurrTime > 300)
            {
                CurrTime = 300;
            }
        }
    }
    void UpdateTimer()
    {
        if(m_GameManager.GameState==GameState.Playing)
        {
            CurrTime-=0.1f;
            UserTime+=0.1f;
            // ChangeNextState moves the state off Playing, so later ticks stop counting and
            // GameOver is requested once.
            if (CurrTime <= 0)
            {
                m_GameManager.ChangeNextState(GameState.GameOver);
            }
        }
    }
    void OnSliderChange(float _value)
    {
        // Keeps the time label on the slider thumb, at z -100.
        m_LabelTime.transform.localPosition = new Vector3(m_Slider.thumb.transform.localPosition.x, m_Slider.thumb.transform.localPosition.y, -100);
    }
}
