/*
 * Holds the score, level and ice mission, and rewrites the matching label whenever a property is
 * set.
 */
using UnityEngine;

public class ScorePlane : MonoBehaviour {
    public UILabel m_LabelScore;
    public UILabel m_LabelLevel;
    public UILabel m_LabelMission;

    long m_Score;
    int m_Level;
    int m_Mission;
    public long Score
    {
        get { return m_Score; }
        set { m_Score = value;
        m_LabelScore.text = string.Format("{0}", m_Score);
        }
    }
    public int Level
    {
        get { return m_Level; }
        set {
            m_Level = value;
            m_LabelLevel.text = string.Format("第 {0} 关", m_Level);   
        }
    }
    public int Mission{
        get{return m_Mission;}
        set{
            m_Mission=value;
            // The square-bracket hex codes are NGUI color tags that color the count.
            m_LabelMission.text=string.Format("消除[ff0000]{0}[ffffff]个冰块过关",m_Mission);
        }
        
    }
    
	// Use this for initialization
	void Start () {
	}
}
