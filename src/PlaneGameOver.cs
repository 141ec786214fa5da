/*
 * Fills the game-over labels; time arrives in seconds and is shown as minutes and two-digit
 * seconds, so 125 becomes 2:05.
 */
using UnityEngine;

public class PlaneGameOver : MonoBehaviour {

    public UILabel m_LabelLevel;
    public UILabel m_LabelTime;
    public UILabel m_LabelScore;
	// Use this for initialization
	void Start () {
	
	}
    public void SetData(int _level,int _time,long _score)
    {
        m_LabelLevel.text = string.Format("{0}", _level);
        m_LabelTime.text = string.Format("{0}:{1:D2}", _time / 60, _time % 60);
        m_LabelScore.text = string.Format("{0}", _score);
    }
}
