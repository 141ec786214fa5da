/*
 * Pauses and resumes play through Time.timeScale, swapping the button label and disabling the
 * board's input collider while paused. Pausing also asks the current Android activity to show a
 * pop-up ad.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour {
    public UILabel buttonName;
    public BoxCollider box;
    bool pause;
    void Start()
    {
        box = GameObject.Find("Input Collider").GetComponent<BoxCollider>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void Pause()
    {
        if (pause == false)
        {
            ShowPopAd();
            pause = true;
            Time.timeScale = 0;
            buttonName.text = "继续";
            box.active = false;
        }
        else
        {
            pause = false;
            Time.timeScale = 1;
            buttonName.text = "暂停";
            box.active = true;
        }
    }
    public void ShowPopAd()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("ShowPopAd");
    }
    void Back()
    {        
        Time.timeScale = 1;
        // timeScale is restored first so the loaded scene does not start frozen.
        Application.LoadLevel(0);       
    }
}
