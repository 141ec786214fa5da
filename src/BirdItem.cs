/*
 * Drives one tile of the grid: its look, its grid index and its tweened moves. A placement method
 * (Install, InstallSpecial or InstallInBottom) binds the tile to its BirdsManager, sets its type
 * and start position and, except for InstallSpecial, starts a move; SetMaker then sets the tile's
 * marker and level. Each move records its kind, marks the tile as moving and, when the NGUI tween
 * ends, reports through CallWhenFinished to BirdsManager.OnMovingFinished. Grid index i maps to
 * column i % _row and height i / _row, both scaled by _width.
 */
using UnityEngine;

public class BirdItem : MonoBehaviour
{
	public UISprite				m_SpriteItem;
	public UISprite				m_SpriteBg;
	public UISprite				m_SpriteMaker;
	public UILabel				m_LabelTest;

	BirdsManager				m_BirdManager;

	BirdsType 					m_BirdType = BirdsType.BirdsIce;

	BirdsMaker					m_BirdMaker = BirdsMaker.Normal;

	int							m_BirdLevel = 1;
	
	/// <summary>
	/// The kind of the latest move, handed back to the manager when that move ends.
	/// </summary>
	MoveMaker					m_CurrMoveMaker;
	
	/// <summary>
	/// The grid cell this tile belongs to; SortOutIndex changes it, ScreenClearMove does not.
	/// </summary>
	int							m_Index;
	
	/// <summary>
	/// Node is the resting state; the manager treats any tile not in Node as still busy.
	/// </summary>
	BirdsState 					m_BirdState;
	public enum BirdsState
	{
		Node,
		Moveing,
		Vibration,
	}
	
	public enum MoveMaker
	{
		StartIn,
		BottomToTop,
		SortOut,
		ScreenClear,
	}
	
	bool 						m_IsFrozen = false;
	
	
	void Start () 
	{
		
	}
	
	public int Index
	{
		get
		{
			return m_Index;
		}
	}
	
	public BirdsType BirdType
	{
		get
		{
			return m_BirdType;
		}
		private set
		{
			m_BirdType = value;
		}
	}
	
	public BirdsMaker BirdMaker
	{
		get
		{
			return m_BirdMaker;
		}
		private set
		{
			m_BirdMaker = value;
		}
	}
	
	public int BirdLevel
	{
		get
		{
			return m_BirdLevel;
		}
		private set
		{
			m_BirdLevel = value;
		}
	}
	
	public BirdsState BirdState
	{
		get
		{
			return m_BirdState;
		}
		private set
		{
			m_BirdState = value;
		}
	}
	
	public bool IsFrozen
	{
		get
		{
			return m_IsFrozen;
		}
		private set
		{
			// The background sprite is shown exactly while the tile is frozen, and the frozen
			// sprite is set each time it becomes true.
			m_SpriteBg.enabled = value;
			m_IsFrozen = value;
			if(m_IsFrozen)
			{
				m_SpriteBg.spriteName = "冰块1";
			}
		}
	}

	public void  SetType( BirdsType _type )
	{
		// A tile starts resting and unfrozen; placement methods may set IsFrozen again afterwards.
		BirdState = BirdsState.Node;
		BirdType = _type;
		m_SpriteItem.spriteName = BirdSpriteName(_type);
		m_SpriteItem.MakePixelPerfect ();
		
		IsFrozen = false;		
	}
	
	public void SetMaker(BirdsMaker _maker, int _level)
	{
		BirdMaker = _maker;
		BirdLevel = _level;

		// The label is cleared first so only a Normal marker above level 1 shows text, with the
		// level number.
		m_LabelTest.text = string.Empty;
		// A marker tile keeps one animation, so a second marker reuses it instead of adding another.
		UISpriteAnimation anim = m_SpriteMaker.GetComponent<UISpriteAnimation>();
		
		switch(BirdMaker )
		{
			case BirdsMaker.Normal:
				if(_level>1)
				{
					m_LabelTest.text = string.Format("{0}级",BirdLevel);
				}
			break;
			
		// Bomb and Timer replace the main sprite instead of using the marker overlay.
		case BirdsMaker.Bomb:
			m_SpriteItem.spriteName = "炸弹";
			break;
			
		case BirdsMaker.Timer:
			m_SpriteItem.spriteName = "沙漏";
			break;
			
		// Animated markers show the overlay at its first frame and play the frames whose names
		// start with the prefix, at 12 frames per second.
		case BirdsMaker.Light:
			m_SpriteMaker.enabled = true;
			m_SpriteMaker.spriteName = "Bird_Light (1)";
			UISpriteAnimation a0 = anim!=null ? anim : m_SpriteMaker.gameObject.AddComponent<UISpriteAnimation>();
			a0.framesPerSecond = 12;
			a0.namePrefix = "Bird_Light ";
			break;
			
		case BirdsMaker.Fire:
			m_SpriteMaker.enabled = true;
			m_SpriteMaker.spriteName = "Bird_Fire (1)";
			UISpriteAnimation a1 = anim!=null ? anim : m_SpriteMaker.gameObject.AddComponent<UISpriteAnimation>();
			a1.framesPerSecond = 12;
			a1.namePrefix = "Bird_Fire";
			
			break;
			
		case BirdsMaker.Lightning:
			m_SpriteMaker.enabled = true;
			m_SpriteMaker.spriteName = "Bird_Lightning (1)";
			UISpriteAnimation a2 = anim!=null ? anim : m_SpriteMaker.gameObject.AddComponent<UISpriteAnimation>();
			a2.framesPerSecond = 12;
			a2.namePrefix = "Bird_Lightning ";
			
			break;
			
		case BirdsMaker.Whirlwind:
			m_SpriteMaker.enabled = true;
			m_SpriteMaker.spriteName = "Bird_Whirlwind (1)";
			UISpriteAnimation a3 = anim!=null ? anim : m_SpriteMaker.gameObject.AddComponent<UISpriteAnimation>();
			a3.framesPerSecond = 12;
			a3.namePrefix = "Bird_Whirlwind";
			
			break;
		}
		
		// Resizes the sprite, since the Bomb and Timer cases may have changed it.
		m_SpriteItem.MakePixelPerfect ();
	}	
	
	public void Install(BirdsManager _mgr, int _index, BirdsType _type, int _row, int _col, float _width, float duration)
	{
		// The marker overlay starts hidden; SetMaker shows it again for animated markers.
		m_SpriteMaker.enabled = false;
		
		m_BirdManager = _mgr;
		m_Index = _index;
		
		SetType(_type);
		
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
		// Starts at height _col; with the manager's m_Col that is one line above the top, so
		// MoveTo drops the tile into its cell.
		transform.localPosition = new Vector3(_index%_row*_width, _col*_width, 0);
		
		MoveTo(_index, _row, _col, _width, MoveMaker.StartIn,duration);
	}
	
	public void InstallSpecial(BirdsManager _mgr, int _index, BirdsType _type, int _row, int _col, float _width, float _duration )
	{
		m_SpriteMaker.enabled = false;
		
		m_BirdManager = _mgr;
		SetType (_type);

		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
		// Placed directly in its cell with no move, so this tile never reaches OnMovingFinished on
		// its own.
		transform.localPosition = new Vector3(_index%_row*_width, _index/_row*_width, 0);
		
		m_Index = _index;
		IsFrozen = true;
	}
	
	public void SortOutIndex( int _index, int _row, int _col, float _width, float _duration)
	{		
		m_Index = _index;
		// The index changes before the move so the manager sees the new cell when the move ends.
		MoveTo(_index, _row, _col, _width, MoveMaker.SortOut, _duration);
	}
	
	public void ScreenClearMove( int _index, int _row, int _col, float _width, float _duration )
	{		
		// Keeps m_Index, so when the move ends the manager destroys the tile by its own index.
		MoveTo(_index, _row, _col, _width, MoveMaker.ScreenClear, _duration);
	}	
	
	public void InstallInBottom(BirdsManager _mgr, int _index,int _add_index, BirdsType _type, int _row, int _col, float _width, float duration)
	{
		m_SpriteMaker.enabled = false;	
		m_BirdManager = _mgr;
		m_Index = _index;
		SetType(_type);
		
		IsFrozen = true;
		
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
		// New tiles j = 0 to _row-1 start at height 0, the next _row one cell lower, and so on,
		// then rise with a BottomToTop move.
		transform.localPosition = new Vector3(_index%_row*_width, _add_index/_row*-_width, 0);
		
		MoveTo(_index, _row, _col, _width, MoveMaker.BottomToTop,duration);
	}
	
	public void SetVibration()
	{
		BirdState = BirdsState.Vibration;
		// Only the child sprite shakes, between x = -1 and x = 2 every 0.05 s, so the tile's cell
		// position is unchanged.
		m_SpriteItem.transform.localPosition = Vector3.left;
		TweenPosition ta = TweenPosition.Begin(m_SpriteItem.gameObject,0.05f, Vector3.right*2);
		ta.style = UITweener.Style.PingPong;
	}
	
	
	
	/// <summary>
	/// 鸟向指定位置移动
	/// </summary>
	/// <param name='_index'>
	/// 终点位置的ID
	/// </param>
	/// <param name='_row'>
	/// 行数
	/// </param>
	/// <param name='_col'>
	/// 列数
	/// </param>
	void MoveTo(int _index, int _row, int _col, float _width, MoveMaker _move, float duration)
	{
		// Move time grows with vertical distance: a 3-cell drop with duration 0.1 takes 0.3 s, a
		// move within one line takes 0 s; ScreenClear uses duration as given.
		m_CurrMoveMaker = _move;
		BirdState = BirdsState.Moveing;
		int row = _index/_row;
		Vector3 localpos = new Vector3(_index%_row*_width, row*_width, 0);
		float d = Mathf.Abs(transform.localPosition.y-localpos.y);
		float dur = d/_width*duration;
		if(_move==MoveMaker.ScreenClear)
		{
			dur = duration;
		}
		
		TweenPosition tb = TweenPosition.Begin(gameObject,dur,localpos);
		tb.style = UITweener.Style.Once;
		tb.method = UITweener.Method.EaseInOut;
		// NGUI calls CallWhenFinished on this object when the tween ends.
		tb.eventReceiver = gameObject;
		tb.callWhenFinished = "CallWhenFinished";
	}
	
	
	void CallWhenFinished()
	{
		// Every finished move leaves the tile frozen and resting before the manager checks it for
		// matches.
		IsFrozen = true;
		BirdState = BirdsState.Node;
		m_BirdManager.OnMovingFinished(this, m_CurrMoveMaker);
	}
	
	
	static string BirdSpriteName( BirdsType _type )
	{
		// Birds7 and any unlisted type share the default sprite.
		switch(_type)
		{
		case BirdsType.BirdsIce:
			return "冰块3";
			
		case BirdsType.Birds1:
			return "北极熊";
			
		case BirdsType.Birds2:
			return "猪";
			
		case BirdsType.Birds3:
			return "牛";
			
		case BirdsType.Birds4:
			return "黄牛";
			
		case BirdsType.Birds5:
			return "马";
			
		case BirdsType.Birds6:
			return "企鹅";
			
		case BirdsType.Birds7:
		default:
			return "北极熊改";
		}	
	}	
	
}
