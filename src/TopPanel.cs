/*
 * Loads the five stored best scores into a static list in Start, sorted by score, and writes them
 * to the labels every frame. GameManager appends to the same list and saves its top five at game
 * over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class TopPanel : MonoBehaviour {
    public static List<Top> tops = new List<Top>();
    public List<UILabel> TopList;
	// Use this for initialization
    
	void Start () {
        tops.Clear();
        for (int i = 1; i <= 5;i++ )
        {
            // A missing entry defaults to level 0 and score 0, so five entries exist after Start.
            string topString = PlayerPrefs.GetString("top" + i.ToString(), "0,0");
            string[] s = topString.Split(',');
            Top top = new Top();
            top.Level = int.Parse(s[0]);
            top.Score = int.Parse(s[1]);
            tops.Add(top);
        }
        tops = tops.OrderByDescending(items => items.Score).ToList();
	}
	
	// Update is called once per frame
	void Update () {
        if (TopList.Count > 0)
        {
            for (int i = 0; i < TopList.Count; i++)
            {
                // TopList must not hold more labels than tops has entries.
                TopList[i].text = (i + 1).ToString() + ". 第" + tops[i].Level.ToString() + "关 " + tops[i].Score.ToString() + "分";
            }
        }
	}
}
public class Top
{
    public int Level { get; set; }
    public long Score { get; set; }
}
