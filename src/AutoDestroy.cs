using UnityEngine;

/// <summary>
/// Destroys its object m_Time seconds of game time after it starts; EffectShow adds it to each
/// effect and sets m_Time.
/// </summary>
public class AutoDestroy : MonoBehaviour {
    public float m_Time = 1f;
    float m_StartTime;
	// Use this for initialization
	void Start () {
        m_StartTime = Time.time;
	}

	// Update is called once per frame
	void Update () {
        if (Time.time - m_StartTime >= m_Time)
        {
            Destroy(gameObject);
        }
	}
}
