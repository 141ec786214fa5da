using UnityEngine;
using System.Collections.Generic;

public class BirdsManager : MonoBehaviour {

	public GameObject 						m_BirdPrefab;
	
	public Transform						m_BoxRoot;
		
	public int 								m_Row = 6;
	public int 								m_Col = 8;
	public float							m_BoxWidth = 55f;
	
	/// <summary>
	/// Tiles keyed by grid index, at most one per cell.
	/// </summary>
	Dictionary<int,BirdItem>				m_BirdList = new Dictionary<int, BirdItem>();
	
	List<BirdsArray>						m_BirdArrayList = new List<BirdsArray>();
	
	GameManager								m_GameManager;
	
	EffectShow								m_EffectShow;
	
	/// <summary>
	/// Points gathered while one group is removed; Update resets it per group and credits it
	/// afterwards.
	/// </summary>
	int										m_CurrAddScore;

	public void Install(GameManager _mgr, EffectShow _effect)
	{
		m_GameManager = _mgr;
		m_EffectShow = _effect;
	}
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Only the first group whose 0.55 s delay has passed is handled per frame; the break also
		// stops the foreach over the changed list.
		foreach(BirdsArray ba in m_BirdArrayList)
		{
			if(Time.time-ba.StartTime>=0.55f)
			{
				// del_index and bt end with the last tile enumerated, which sets where and of what
				// type a special tile appears.
				int del_index = 0;
				m_CurrAddScore = 0;
				BirdsType bt = BirdsType.Birds1;
				foreach( KeyValuePair<int, BirdItem> own in ba.List)
				{
					del_index = own.Value.Index;
					bt = own.Value.BirdType;
					
					if(own.Value!=null)
					{
						m_GameManager.m_EffectShow.ShowBirdNormal(own.Value.transform.localPosition);
						// Unity defers Destroy to the end of the frame, so own.Value.Index can
						// still be read after DeleteBird.
						DeleteBird(own.Value.Index);
						DeleteAroundIce(own.Value.Index);						
					}
				}
				
				// A Whirlwind sets ClearScreen during deletion; pending groups are then dropped
				// while tiles move to its cell.
				if(m_GameManager.GameState==GameState.ClearScreen)
				{
					m_BirdArrayList.Clear();
				}
				else
				{
					// The special tile is placed before SortOutBirds so it falls with the rest.
					AddSpecialBird(ba.List.Count,del_index,bt);
					m_BirdArrayList.Remove(ba);
					SortOutBirds();					
				}
								
				if(m_CurrAddScore>0)
				{
					m_GameManager.m_ScoreItem.Score += m_CurrAddScore;
					m_GameManager.m_EffectShow.ShowScore(m_CurrAddScore);
				}
				break;
			}
		}
		
		// Level changes wait until no group is pending and every tile rests in Node.
		if(m_GameManager.GameState==GameState.Waiting || m_GameManager.GameState==GameState.ClearScreen)
		{
			if(m_BirdArrayList.Count == 0 && IsMovingFinished())
			{
				Debug.Log(string.Format("当前第{0}关，从[{1}]状态到[{2}]状态,[{3}]",
					m_GameManager.m_ScoreItem.Level, GameState.Waiting.ToString(), GameState.LevelLoading.ToString(),Time.time));
				m_GameManager.ChangeNextState(GameState.LevelLoading);
			}
			
		}
		else if(m_GameManager.GameState==GameState.LevelLoading)
		{
			if(IsMovingFinished())
			{
				Debug.Log(string.Format("当前第{0}关，从[{1}]状态到[{2}]状态,[{3}]",
					m_GameManager.m_ScoreItem.Level, GameState.LevelLoading.ToString(), GameState.Playing.ToString(),Time.time));
				m_GameManager.ChangeNextState(GameState.Playing);
			}
		}
	}
	
	public void OnClickAddBird(int _row)
	{
		// _row is a column number here; a full column gives -1 and nothing happens. The new tile
		// falls from above the top, 0.1 s per cell.
		int index = EmptyInRow(_row);
		if(index>=0)
		{
			GameObject  go = NGUITools.AddChild(m_BoxRoot.gameObject,m_BirdPrefab);
			BirdItem newBird = go.GetComponent<BirdItem>();
			newBird.Install(this, index, m_GameManager.ChangeNextReadyBird(),m_Row, m_Col, m_BoxWidth, 0.1f);
			newBird.SetMaker(BirdsMaker.Normal, 1);
			m_BirdList.Add(index,newBird);
			
			m_EffectShow.PlayEffectSound(EffectShow.effcetSound.add);
		}
	}
	
	void AddSpecialBird(int _del_count, int _index, BirdsType _type )
	{
		// Only groups of more than three with a free target cell make a special tile: 4 gives
		// Light, 5 Fire, 6 Lightning, 7 or more Whirlwind.
		if(_del_count>3 && !m_BirdList.ContainsKey(_index))
		{
		GameObject  go = NGUITools.AddChild(m_BoxRoot.gameObject,m_BirdPrefab);
		BirdItem newBird = go.GetComponent<BirdItem>();
		m_BirdList.Add(_index, newBird);
		newBird.InstallSpecial(this, _index, _type, m_Row, m_Col, m_BoxWidth, 0.01f);

		switch(_del_count)
		{
			case 4:
				newBird.SetMaker(BirdsMaker.Light,1);
				break;
			case 5:
				newBird.SetMaker(BirdsMaker.Fire,1);
				break;
			case 6:
				newBird.SetMaker(BirdsMaker.Lightning,1);
				break;
			default:
				newBird.SetMaker(BirdsMaker.Whirlwind,1);
				break;
		}
		}
	}
	
	
	public void OnMovingFinished(BirdItem _bird, BirdItem.MoveMaker _move)
	{
		// Tiles ending a ScreenClear move are removed without a match check.
		if(_move==BirdItem.MoveMaker.ScreenClear)
		{
			DestroyItem(_bird.Index);
			return;
		}
		
		// Indexes below m_Row*2 are the bottom two lines.
		if(_bird.Index<m_Row*2)
		{
			m_GameManager.m_EffectShow.ShowInWater( _bird.transform.localPosition);
		}
		
		Dictionary<int,BirdItem> 		deleteList = new Dictionary<int, BirdItem>();					
		// The list includes _bird itself, so a lone tile yields a count of 1.
		CheckDeleteBirds(_bird, deleteList);
		
		if( deleteList.Count >= 3)
		{
			if(m_BirdList.Count==0)
			{
				BirdsArray ba = new BirdsArray();
				ba.Install(deleteList,Time.time);
				m_BirdArrayList.Add(ba);
			}
			else
			{
				// A match touching a pending group joins the first such group and keeps its start
				// time, so both vanish together.
				bool merged = false;
				foreach( BirdsArray ba in m_BirdArrayList )
				{
					 if(ba.ResetArray(deleteList))
					 {
						merged = true;
						break;
					 }
				}
				
				if(!merged)
				{
					BirdsArray ba = new BirdsArray();
					ba.Install(deleteList,Time.time);
					m_BirdArrayList.Add(ba);
				}
			}
			
			Debug.Log(string.Format("当前可删除共 {0} 组", m_BirdArrayList.Count));
			
			if(deleteList.Count>3)
			{
				m_EffectShow.ShowLine(_bird.transform.position, deleteList.Count);
			}
		}
		else
		{
			// With no match the mission count is refreshed; the game ends only when no group is
			// pending and the top line is full.
			ToNextLevel();
			if(m_BirdArrayList.Count == 0 && IsGameOver())
			{
				m_GameManager.ChangeNextState(GameState.GameOver);
			}
		}
	}
	
	void ToNextLevel()
	{
		m_GameManager.m_ScoreItem.Mission = BirdsIceUpCount();
		if( m_GameManager.m_ScoreItem.Mission<=0)
		{
			m_GameManager.m_ScoreItem.Mission = 0;
			if(m_GameManager.GameState==GameState.Playing)
			{
				m_GameManager.ChangeNextState(GameState.Waiting);
				Debug.Log(string.Format("当前第{0}关，从[{1}]状态到[{2}]状态[{3}]",
					m_GameManager.m_ScoreItem.Level, GameState.Playing.ToString(), GameState.Waiting.ToString(),Time.time));
			}
		}
	}
	
	
	void CheckDeleteBirds( BirdItem _item, Dictionary<int,BirdItem>_list )
	{
		// Depth-first flood fill over four-way neighbours; ice never matches, and tiles still
		// moving are skipped while vibrating ones can join.
		if(_item==null || _item.BirdType==BirdsType.BirdsIce) return;
		
		List<int> li = CheckAroundIndex4(_item.Index, m_Row, m_Col);
		
		foreach(int i in li)
		{
			// The ContainsKey test stops endless recursion and keeps a tile from being counted
			// twice.
			if(ExistItem(i) 
				&& m_BirdList[i].BirdType==_item.BirdType
				&& m_BirdList[i].BirdState!=BirdItem.BirdsState.Moveing
				&& !_list.ContainsKey(i))
			{
				_list.Add(i,m_BirdList[i]);
				CheckDeleteBirds(m_BirdList[i],_list);
			}
		}
	}
	
	void DeleteAroundIce( int _index )
	{
		// Each ice tile in this cell or its four neighbours takes one hit, e.g. a level 2 ice tile
		// drops to level 1.
		List<int> li = CheckAroundIndex4(_index, m_Row, m_Col);
		
		foreach(int i in li)
		{
			if(m_BirdList.ContainsKey(i) && m_BirdList[i].BirdType==BirdsType.BirdsIce)
			{
				DestroyItem(i);
			}
		}
	}
	
	
	void DeleteBird(int _index)
	{
		if(ExistItem(_index))
		{
			// Each marker is reset to Normal before its area is cleared; the area includes its own
			// cell, so the recursive call destroys it through the default branch instead of firing
			// it again.
			switch(m_BirdList[_index].BirdMaker)
			{
			case BirdsMaker.Light:
				m_CurrAddScore += 60;
				m_BirdList[_index].SetMaker( BirdsMaker.Normal,1 );
				
				List<int> li = CheckAroundIndex4(_index, m_Row, m_Col);
				foreach(int i in li)
				{	
					DeleteBird(i);
				}
				break;
				
			case BirdsMaker.Fire:
				m_CurrAddScore += 120;
				m_BirdList[_index].SetMaker(BirdsMaker.Normal,1);
				// Above the bottom line the fire effect runs down the column; on the bottom line a
				// bomb effect is shown.
				if(_index>=m_Row)
				{
					Vector3 v = new Vector3(_index%m_Row*m_BoxWidth, 0, -300); 
					m_GameManager.m_EffectShow.ShowBirdFire(m_BirdList[_index].transform.localPosition,v,_index/m_Row);
				}
				else
				{
					m_GameManager.m_EffectShow.ShowBirdBomb(m_BirdList[_index].transform.localPosition);
				}
				
				// Clears the column from this cell down, then a 3x3 block around that column's
				// bottom cell. With m_Row 6 and index 20: 20, 14, 8, 2, then 1, 2, 3, 7, 8, 9.
				for(int i=_index;i>=0;i-=m_Row)
				{
					DeleteBird(i);
				}
				
				///删除周围的
				List<int> li0 = CheckAroundIndex9(_index%m_Row, m_Row, m_Col);
				
				foreach( int j in li0)
				{
					DeleteBird(j);
				}
				break;
				
			case BirdsMaker.Lightning:
				m_CurrAddScore += 240;
				Vector3 v0 = new Vector3((m_Row-1)/2f*m_BoxWidth, _index/m_Row*m_BoxWidth,-100);
				Vector3 v1 = new Vector3(_index%m_Row*m_BoxWidth, (m_Col-1)/2f*m_BoxWidth,-100);
				m_GameManager.m_EffectShow.ShowBirdLightning(v0,v1);
				
				
				m_BirdList[_index].SetMaker(BirdsMaker.Normal,1);
				
				// Clears the tile's whole line and whole column; v0 and v1 are the centres of that
				// line and column for the effect.
				int col = _index%m_Row;
				int row = _index/m_Row;
				for(int i0=0;i0<m_Row;i0++)
				{
					DeleteBird(i0+row*m_Row);	
				}
				
				for(int i0=col;i0<m_Row*m_Col;i0+=m_Row)
				{
					DeleteBird(i0);
				}
				break;
				
			case BirdsMaker.Whirlwind:
				m_CurrAddScore += 480;
				m_BirdList[_index].SetMaker(BirdsMaker.Normal,1);
				// Nothing is destroyed here: every tile, this one included, keeps its marker at
				// level 1 and moves to this cell over 1 s, then is destroyed in OnMovingFinished.
				m_GameManager.ChangeNextState(GameState.ClearScreen);
				
				m_GameManager.m_EffectShow.ShowBirdWhirlwind(m_BirdList[_index].transform.localPosition);
				
				BirdItem[] bi = m_BoxRoot.GetComponentsInChildren<BirdItem>();
				foreach(BirdItem b in bi)
				{
					b.SetMaker(b.BirdMaker, 1);
            		b.ScreenClearMove(_index, m_Row, m_Col, m_BoxWidth, 1f);
				}
				break;
				
			default:
				// Plain tiles go through DestroyItem, which scores only ice tiles.
				DestroyItem(_index);
				break;
			}
		}
	}
	
	
	
	/// <summary>
	/// Drops each tile, lowest first, to the lowest empty cell in its column, if that is at least one
	/// level below it.
	/// </summary>
	bool SortOutBirds()
	{
		// Ascending order lets lower tiles settle first, so cells they vacate are seen by tiles
		// above; with m_Row 6, cell 2 empty and a tile at 14, the tile moves to 2.
		bool result = false;
		List<BirdItem> li = new List<BirdItem>();
		foreach(KeyValuePair<int,BirdItem>kv in m_BirdList)
		{
			li.Add(kv.Value);
		}
		li.Sort((a, b) => a.Index - b.Index);
		
		foreach( BirdItem bi in li)
		{
			int index = bi.Index%m_Row;
			
			int ei = EmptyInRow(index);
			
			if(ei>=0)
			{
				// True only when the free cell is at least one line below; an empty cell above the
				// tile gives no move.
				if(bi.Index>=ei+m_Row)
				{
					m_BirdList.Remove(bi.Index);
					bi.SortOutIndex(ei, m_Row, m_Col, m_BoxWidth, 0.1f);
					result = true;
					
					m_BirdList.Add(ei,bi);
				}
			}
		}
		
		// The map is rebuilt from the updated indexes; if two tiles share one, the first in sorted
		// order is kept.
		m_BirdList.Clear();
		foreach(BirdItem bi in li)
		{
			if(!m_BirdList.ContainsKey(bi.Index))
			{
				m_BirdList.Add(bi.Index,bi);
			}
		}
		return result;
	}	
	
	
	List<int> CheckAroundIndex4(int _index, int _row, int _col)
	{
		// The cell itself plus its in-bounds neighbours, without wrapping across line ends: with
		// m_Row 6, index 6 gives 6, 7, 0, 12.
		List<int> li = new List<int>();
		li.Add(_index);
		
		if(_index%_row != 0)
		{
			li.Add(_index-1);
		}
		if((_index+1)%_row != 0)
		{
			li.Add(_index+1);
		}
		if(_index-_row>=0)
		{
			li.Add(_index-_row);
		}
		if(_index+_row<_row*_col)
		{
			li.Add(_index+_row);
		}
		return li;
	}
	
	
	
	static List<int> CheckAroundIndex9(int _index, int _row, int _col)
	{
		// The 3x3 block around the cell, clipped to the grid and including it; with m_Row 6, index
		// 0 gives 0, 1, 6, 7.
		List<int> li = new List<int>();
		
		int row = _index/_row;
		int col = _index%_row;
		
		for( int i0=row-1;i0<=row+1;i0++)
		{
			for(int j0=col-1;j0<=col+1;j0++)
			{
				if(i0>=0 && i0<_col && j0>=0 && j0<_row )
				{
					int index = i0*_row+j0;
					li.Add(index);
				}
			}
		}
		return li;
	}	
	
	
	
	public void AddBirdsOnBottom(int _col)
	{
		// _col is a count of new lines: every tile moves up by _col*m_Row indexes, then cells
		// add_count-1 down to 0 get new tiles rising from below.
		List<BirdItem> li = new List<BirdItem>();
		foreach(KeyValuePair<int,BirdItem>kv in m_BirdList)
		{
			li.Add(kv.Value);
		}
		m_BirdList.Clear();
		
		int add_count = _col*m_Row;
		foreach(BirdItem bird in li)
		{
			bird.SortOutIndex(bird.Index+add_count, m_Row, m_Col, m_BoxWidth, 0.15f);
			m_BirdList.Add(bird.Index,bird);
		}
		
		int j = 0;
		for(int i0=add_count-1;i0>=0;i0--)
		{
			GameObject  go = NGUITools.AddChild(m_BoxRoot.gameObject,m_BirdPrefab);
			
			int rand = -1;
			// One tile in four gets a random type from 0 to BirdTypeCount-1; the rest get the type
			// for -1 and a marker: 1 in 15 Timer, 1 in 15 Bomb, else a 1 in 6 chance of a higher
			// level (2 for GameLevel 6 to 15, 2 or 3 for 16 to 25, 2 to 4 above 25).
			if(Random.Range(0,4)==0)
			{
				rand = Random.Range(0,m_GameManager.BirdTypeCount);
			}
			
			BirdItem newBird = go.GetComponent<BirdItem>();
			newBird.InstallInBottom(this, i0, j, GameManager.IntToBirdsType( rand ), m_Row, m_Col, m_BoxWidth, 0.2f);
			if(rand>=0)
			{
				newBird.SetMaker(BirdsMaker.Normal, 1);
			}
			else
			{
				int sr = Random.Range(0,15);
				switch(sr)
				{
				case 0:
					newBird.SetMaker(BirdsMaker.Timer,1);
					break;
				case 1:
					newBird.SetMaker(BirdsMaker.Bomb,1);
					break;
				default:
		                if (Random.Range(0, 6) == 0)
		                {
		                    if (GameManager.GameLevel <= 5)  newBird.SetMaker(BirdsMaker.Normal, 1);
		                    if (GameManager.GameLevel > 5 && GameManager.GameLevel <= 15) newBird.SetMaker(BirdsMaker.Normal, 2);
		                    if (GameManager.GameLevel > 15 && GameManager.GameLevel <= 25) newBird.SetMaker(BirdsMaker.Normal, Random.Range(2, 4));
		                    if (GameManager.GameLevel > 25) newBird.SetMaker(BirdsMaker.Normal, Random.Range(2, 5));
		                }
		                else newBird.SetMaker(BirdsMaker.Normal, 1);
		                break;
				}
			}
			
			m_BirdList.Add(newBird.Index,newBird);
			j++;
		}
		
	}
	
	public int BirdsIceUpCount()
	{
		int result = 0;
		
		foreach(KeyValuePair<int,BirdItem>kv in m_BirdList)
		{
			if(kv.Value.BirdType==BirdsType.BirdsIce 
				&& kv.Value.BirdMaker==BirdsMaker.Normal
				&& kv.Value.Index>=m_Row*2)
			{
				result++;
			}
		}
		return result;
	}
	
	public int BirdsCount()
	{
		return m_BirdList.Count;
	}
	
	
	public void ClearItems()
	{
		foreach(KeyValuePair<int,BirdItem> kv in m_BirdList)
		{
			Destroy(kv.Value.gameObject);
		}
		m_BirdList.Clear();
	}

	
	void DestroyItem(int _index)
	{
		if(m_BirdList.ContainsKey(_index))
		{
			// Only ice tiles score here: Normal gives 40 and loses a level, vanishing at level 1
			// or below; Timer gives 120 and adds 10 to the time manager; Bomb gives 240 and clears
			// a 3x3 block; other types are removed without points.
			if(m_BirdList[_index].BirdType==BirdsType.BirdsIce)
			{
				switch(m_BirdList[_index].BirdMaker)
				{
				case BirdsMaker.Normal:
					m_CurrAddScore += 40;
		            if (m_BirdList[_index].BirdLevel <= 1)
		            {
		                Destroy(m_BirdList[_index].gameObject);
		                m_BirdList.Remove(_index);
		            }
					else
		            {
		                m_BirdList[_index].SetMaker(BirdsMaker.Normal, m_BirdList[_index].BirdLevel - 1);
		            }
					break;
				case BirdsMaker.Timer:
					m_CurrAddScore += 120;
					Destroy(m_BirdList[_index].gameObject);
					m_BirdList.Remove(_index);
					m_GameManager.m_TimeManager.AddTime(10f);
					break;
				case BirdsMaker.Bomb:
					m_CurrAddScore += 240;
					m_GameManager.m_EffectShow.ShowBirdBomb(m_BirdList[_index].gameObject.transform.localPosition);
					// The bomb is removed first, so the DeleteBird call on its own cell finds
					// nothing.
					Destroy(m_BirdList[_index].gameObject);
					m_BirdList.Remove(_index);
					// The 3x3 area is centred on the bomb's own cell.
					List<int> li = CheckAroundIndex9(_index, m_Row, m_Col);
					foreach(int i in li)
					{
						DeleteBird(i);
					}
					break;
				default:
					Destroy(m_BirdList[_index].gameObject);
					m_BirdList.Remove(_index);
					break;
				}
			}
			else
			{
				Destroy(m_BirdList[_index].gameObject);
				m_BirdList.Remove(_index);
			}
		}
	}
	
	int EmptyInRow( int _row)
	{
		// Scans one column from the bottom; with m_Row 6 and cells 2 and 8 filled, column 2 gives
		// 14.
		for(int i=_row; i<m_Row*m_Col;i+=m_Row)
		{
			if(!ExistItem(i)) return i;
		}
		
		return -1;
	}
	
	bool ExistItem(int _index)
	{
		return m_BirdList.ContainsKey(_index);
	}
	
	bool IsMovingFinished()
	{
		foreach(KeyValuePair<int,BirdItem> kv in m_BirdList)
		{
			if(kv.Value.BirdState!=BirdItem.BirdsState.Node)
			{
				return false;
			}
		}
		return true;
	}
	
	bool IsGameOver()
	{
		// The game is over only when every cell of the top line, from index (m_Col-1)*m_Row, is
		// taken.
		int index = (m_Col-1) * m_Row;
		for( int i0=0;i0<m_Row;i0++)
		{
			if(!ExistItem(index+i0))
			{
				return false;
			}
		}
		return true;
	}
}
