// Stand-in for the NGUI interface kit's widgets and tools: UIWidget, UISprite, UILabel, UISlider,
// UISpriteAnimation and NGUITools. There is no art and no renderer: widgets hold what the game
// sets on them, for the host to show as text.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;

    /// <summary>No art here to size the widget by.</summary>
    public void MakePixelPerfect()
    {
    }
}

public class UISprite : UIWidget
{
    public string spriteName = "";
}

public class UILabel : UIWidget
{
    public string text = "";
}

/// <summary>No art here to animate: it holds its settings.</summary>
public class UISpriteAnimation : MonoBehaviour
{
    public int framesPerSecond;
    public string namePrefix;
}

public class UISlider : MonoBehaviour
{
    public Transform thumb;
    public float barLength = 300f;
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";
    float m_Value;

    /// <summary>Moves the thumb along the bar and sends the value to the receiver.</summary>
    public float sliderValue
    {
        get { return m_Value; }
        set
        {
            m_Value = Mathf.Clamp01(value);
            thumb.localPosition = new Vector3(m_Value * barLength, thumb.localPosition.y, thumb.localPosition.z);
            if (eventReceiver != null) eventReceiver.SendMessage(functionName, m_Value);
        }
    }
}

public static class NGUITools
{
    /// <summary>A copy of the prefab, placed under parent.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        return go;
    }
}
