/*
 * Shows floating text: StartMoving sets the label and tweens the object up by _height over
 * _duration with m_Method easing, and the tween's finish callback destroys the object.
 */
using UnityEngine;

public class MessageLabel : MonoBehaviour {
    public UITweener.Method m_Method = UITweener.Method.EaseInOut;
	// Use this for initialization
	void Start () {
	
	}

    public void StartMoving(string _value,float _duration,float _height)
    {
        GetComponent<UILabel>().text = _value;
        TweenPosition move = TweenPosition.Begin(gameObject, _duration, transform.localPosition + Vector3.up * _height);
        move.method = m_Method;
        move.eventReceiver = gameObject;
        move.callWhenFinished = "OnTweenFinished";
    }
    void OnTweenFinished()
    {
        Destroy(gameObject);
    }
}
