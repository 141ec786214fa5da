/*
 * Spawns short-lived UI effects and floating texts under this object or its parent, and plays
 * matching sounds. Each Show method creates a prefab with NGUITools.AddChild and copies the
 * prefab's scale. The text objects are handed to MessageLabel to float away; the sprite effects
 * get AutoDestroy plus a UISpriteAnimation and then call PlayEffectSound. The static EnableMusic
 * flag is read from the "audio" player preference in Start. It gates every sound played through
 * PlayEffectSound, switches the background music each frame, and is also read by TimeSlider.
 * ShowBirdFire chains into ShowBirdBomb when its move tween ends.
 */
using UnityEngine;
using AnimationOrTween;
using System.Collections.Generic;

public class EffectShow : MonoBehaviour {
    /// <summary>
    /// Selects which sources PlayEffectSound plays; add picks a random clip from birdadd instead of
    /// a fixed source.
    /// </summary>
    public enum effcetSound
    {
        intowater,
        normal,
        bomb,
        fire,
        light,
        wind,
        add
    }
    public AudioSource intoWater;
    public AudioSource baseNormal;
    public AudioSource bomb;
    public AudioSource fire;
    public AudioSource lightning;
    public AudioSource wind;
    public AudioSource gamemusic;
    /// <summary>
    /// Candidates for AddBird's random choice; the list must hold at least one source, because an
    /// empty list makes index 0 out of range.
    /// </summary>
    public List<AudioSource> birdadd = new List<AudioSource>();
    /// <summary>
    /// Played together with the specific sound for the normal, bomb, fire, light and wind effects.
    /// </summary>
    public AudioSource icebreak; 

    public GameObject m_PrefabLevel;
    public GameObject m_PrefabScore;
    public GameObject m_PrefabDelete;
    public GameObject m_EffectDelete;
    public GameObject m_LightningCol;
    public GameObject m_LightningRow;
    /// <summary>
    /// Static, so TimeSlider and every EffectShow instance share one sound switch; true means sound
    /// on.
    /// </summary>
    public static bool EnableMusic = true;
    void Start()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so sound starts enabled until
        // MainPage.Audio stores 1.
        int music=PlayerPrefs.GetInt("audio");
        if(music==0)
        {
            EnableMusic = true;
        }
        else
        {
            EnableMusic = false;
        }
    }
    void Update()
    {
        // Re-applied every frame, so a change to EnableMusic from anywhere takes effect on the
        // next frame.
        if (EnableMusic)
        {
            this.gamemusic.enabled = true;
        }
        else 
        {
            this.gamemusic.enabled = false;
        }
    }
    public void ShowLevel(int _level)
    {
        // Parented to this object's parent rather than to this object, unlike the bird effects. It
        // is placed at y -180, and MessageLabel floats it up 150 units over 1.5 seconds.
        GameObject obj = NGUITools.AddChild(gameObject.transform.parent.gameObject, m_PrefabLevel);
        obj.transform.localPosition = new Vector3(0f, -180, 0);
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = m_PrefabLevel.transform.localScale;
        MessageLabel label = obj.GetComponent<MessageLabel>();
        // The square-bracket hex codes are NGUI color tags around the level number.
        label.StartMoving(string.Format("[00ff00]第 [ffff00]{0}[00ff00] 关", _level), 1.5f, 150f);
    }
    public void ShowScore(int _score)
    {
        // Works like ShowLevel with a smaller rise: it starts at y -160 and climbs 60 units in
        // 0.75 seconds.
        GameObject obj = NGUITools.AddChild(gameObject.transform.parent.gameObject,m_PrefabScore);
        obj.transform.localPosition = new Vector3(0f, -160, 0);
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = m_PrefabScore.transform.localScale;
        MessageLabel label = obj.GetComponent<MessageLabel>();
        label.StartMoving(string.Format("[ffff00]+{0}分", _score), 0.75f, 60f);
    }
    public void ShowLine(Vector3 _position,int _value)
    {
        GameObject obj = NGUITools.AddChild(gameObject, m_PrefabDelete);
        // Sets the world position, so _position is in world space here, while the bird effects
        // below take local positions.
        obj.transform.position = _position;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = m_PrefabDelete.transform.localScale;
        MessageLabel label = obj.GetComponent<MessageLabel>();
        label.StartMoving(string.Format("[00ff00]{0}连", _value), 0.5f, 40f);
    }
    public void ShowInWater(Vector3 _pos)
    {
        // Only plays the into-water sound; no visual object is created.
        PlayEffectSound(effcetSound.intowater);
    }
    public void ShowBirdNormal(Vector3 _position)
    {
        // Ice-break animation at 12 frames per second with AutoDestroy.m_Time 0.75. The prefab
        // must carry the UISprite whose sprite names UISpriteAnimation cycles by namePrefix.
        GameObject obj = NGUITools.AddChild(gameObject, m_EffectDelete);
        obj.transform.localPosition = _position;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = m_EffectDelete.transform.localScale;
        AutoDestroy destroy = obj.AddComponent<AutoDestroy>();
        destroy.m_Time = 0.75f;
        UISpriteAnimation animation = obj.AddComponent<UISpriteAnimation>();
        animation.framesPerSecond = 12;
        animation.namePrefix = "Effect_Ice";
        PlayEffectSound(effcetSound.normal);
    }
    public void ShowBirdBomb(Vector3 _position)
    {
        GameObject obj = NGUITools.AddChild(gameObject, m_EffectDelete);
        // Moved 100 units toward negative z from the given position, as the fire and whirlwind
        // effects are too.
        obj.transform.localPosition = _position+Vector3.back*100f;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = m_EffectDelete.transform.localScale;
        AutoDestroy destroy = obj.AddComponent<AutoDestroy>();
        destroy.m_Time = 1f;
        UISpriteAnimation animation = obj.AddComponent<UISpriteAnimation>();
        animation.framesPerSecond = 16;
        animation.namePrefix = "Effect_Bomb";
        PlayEffectSound(effcetSound.bomb);
    }
    public void ShowBirdFire(Vector3 _position,Vector3 _target,int _height)
    {
        GameObject obj = NGUITools.AddChild(gameObject, m_EffectDelete);
        obj.transform.localPosition = _position + Vector3.back * 100f;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = m_EffectDelete.transform.localScale;
        AutoDestroy destroy = obj.AddComponent<AutoDestroy>();
        // Both timings scale with _height. For _height 5 the move takes 0.405 s and m_Time is 0.5,
        // so the move is shorter than m_Time.
        destroy.m_Time = 0.1f * _height ;
        UISpriteAnimation animation = obj.AddComponent<UISpriteAnimation>();
        animation.framesPerSecond = 24;
        animation.namePrefix = "Effect_Fire";
        TweenPosition move = TweenPosition.Begin(obj, 0.081f * _height, _target);
        // The tween reports back to this object, and FireEffectFinished turns the end point into a
        // bomb effect.
        move.eventReceiver = gameObject;
        move.callWhenFinished = "FireEffectFinished";
        PlayEffectSound(effcetSound.fire);
    }
    /// <summary>
    /// Called with the finished tweener of the fire's move, set in ShowBirdFire.
    /// </summary>
    void FireEffectFinished(UITweener _tweener)
    {
        // The fire object is a child of this object, so its final localPosition is in the space
        // ShowBirdBomb expects. The bomb then plays its own sounds, so the ice-break sound is
        // heard a second time.
        ShowBirdBomb(_tweener.transform.localPosition);
    }
    public void ShowBirdLightning(Vector3 _pos1, Vector3 _pos2)
    {
        // Creates two separate objects, m_LightningCol at _pos1 and m_LightningRow at _pos2, each
        // with m_Time 0.5; obj and destroy are reused for the second.
        GameObject obj = NGUITools.AddChild(gameObject, m_LightningCol);
        obj.transform.localPosition = _pos1;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = m_LightningCol.transform.localScale;
        AutoDestroy destroy = obj.AddComponent<AutoDestroy>();
        destroy.m_Time = 0.5f;
        obj = NGUITools.AddChild(gameObject, m_LightningRow);
        obj.transform.localPosition = _pos2;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = m_LightningRow.transform.localScale;
        destroy = obj.AddComponent<AutoDestroy>();
        destroy.m_Time = 0.5f;
        PlayEffectSound(effcetSound.light);
    }
    public void ShowBirdWhirlwind(Vector3 _position)
    {
        GameObject obj = NGUITools.AddChild(gameObject, m_EffectDelete);
        obj.transform.localPosition = _position + Vector3.back * 100f;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = m_EffectDelete.transform.localScale;
        AutoDestroy destroy = obj.AddComponent<AutoDestroy>();
        destroy.m_Time = 1.2f;
        UISpriteAnimation animation = obj.AddComponent<UISpriteAnimation>();
        animation.framesPerSecond = 24;
        animation.namePrefix = "Efffect_Whirlwind";
        // Requires a UISprite on the prefab; depth 100 raises its NGUI draw order above
        // lower-depth widgets.
        obj.GetComponent<UISprite>().depth = 100;
        PlayEffectSound(effcetSound.wind);
    }
    public void PlayEffectSound(effcetSound sound)
    {
        // When EnableMusic is false nothing plays, including the add case.
        if (EnableMusic)
        {
            switch (sound)
            {
                case effcetSound.intowater:
                    intoWater.Play();
                    break;
                case effcetSound.normal:
                    icebreak.Play();
                    baseNormal.Play();
                    break;
                case effcetSound.bomb:
                    icebreak.Play();
                    bomb.Play();
                    break;
                case effcetSound.fire:
                    icebreak.Play();
                    fire.Play();
                    break;
                case effcetSound.light:
                    icebreak.Play();
                    lightning.Play();
                    break;
                case effcetSound.wind:
                    icebreak.Play();
                    wind.Play();
                    break;
                case effcetSound.add:
                    // Delegates to AddBird, which delays its clip by half a second.
                    AddBird();
                    break;
            }
        }
    }
    public void AddBird()
    {
        // Random.Range with ints excludes the upper bound, so with 3 sources i is 0, 1 or 2.
        int i = Random.Range(0, birdadd.Count);
        birdadd[i].PlayDelayed(0.5f);
        Debug.Log(i.ToString());
    }
}
