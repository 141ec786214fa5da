// Stand-in for the NGUI interface kit's tweens: UITweener, TweenPosition and TweenColor. They run
// on game time, so they stop while Time.timeScale is 0.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseInOut,
    }

    public enum Style
    {
        Once,
        PingPong,
    }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float duration = 1f;
    /// <summary>When a Once tween ends, callWhenFinished is sent to eventReceiver with the tweener.</summary>
    public GameObject eventReceiver;
    public string callWhenFinished;
    float m_Factor;
    float m_Direction = 1f;

    void Update()
    {
        m_Factor += m_Direction * (duration > 0f ? Time.deltaTime / duration : 1f);
        if (style == Style.PingPong && (m_Factor > 1f || m_Factor < 0f))
        {
            m_Direction = -m_Direction;
            m_Factor = Mathf.Clamp01(m_Factor);
        }
        if (style == Style.Once && m_Factor >= 1f)
        {
            OnUpdate(1f);
            enabled = false;
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            {
                eventReceiver.SendMessage(callWhenFinished, this);
            }
            return;
        }
        float f = m_Factor;
        OnUpdate(method == Method.EaseInOut ? f * f * (3f - 2f * f) : f);
    }

    /// <summary>Starts over from the beginning, with no callback.</summary>
    protected void Restart(float time)
    {
        duration = time;
        m_Factor = 0f;
        m_Direction = 1f;
        style = Style.Once;
        method = Method.Linear;
        eventReceiver = null;
        callWhenFinished = null;
        enabled = true;
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localPosition = Vector3.Lerp(from, to, factor);
    }

    /// <summary>Moves the object's localPosition from where it is to pos, replacing any running move.</summary>
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = go.GetComponent<TweenPosition>();
        if (tween == null) tween = go.AddComponent<TweenPosition>();
        tween.from = go.transform.localPosition;
        tween.to = pos;
        tween.Restart(duration);
        return tween;
    }
}

/// <summary>While enabled, swings its widget's colour between from and to.</summary>
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.red;

    protected override void OnUpdate(float factor)
    {
        GetComponent<UIWidget>().color = Color.Lerp(from, to, factor);
    }
}
