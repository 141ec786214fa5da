/*
 * Holds one group of matched tiles waiting for removal, keyed by grid index, with the time the
 * group formed; adding tiles starts their shaking.
 */
using System.Collections.Generic;

public class BirdsArray
{
	float 						m_StartTime;
	
	Dictionary<int,BirdItem>	m_List = new Dictionary<int, BirdItem>();
	
	
	public float StartTime
	{
		get
		{
			return m_StartTime;
		}
		set
		{
			m_StartTime = value;
		}
	}
	
	
	public Dictionary<int,BirdItem>	List
	{
		get
		{
			return m_List;
		}
		set
		{
			m_List = value;
		}
	}	
	
	
	public void Install(Dictionary<int,BirdItem>_list, float _time)
	{
		m_StartTime = _time;
		foreach(KeyValuePair<int,BirdItem> t in _list)
		{
			t.Value.SetVibration();
			m_List.Add(t.Key,t.Value);
		}
	}
	
	public bool ResetArray(Dictionary<int,BirdItem>_list)
	{
		// Merges only when _list shares an index with the group; the new tiles start shaking, the
		// start time is kept, and false means nothing changed.
		bool result = false;
		
		foreach(KeyValuePair<int,BirdItem> t in _list)
		{
			if(m_List.ContainsKey(t.Key))
			{
				result = true;
				break;
			}
		}
		
		if(result)
		{
			foreach(KeyValuePair<int,BirdItem> t in _list)
			{
				if(!m_List.ContainsKey(t.Key))
				{
					t.Value.SetVibration();
					m_List.Add(t.Key,t.Value);
				}
			}
		}
		
		return result;
		
	}	
	
}
