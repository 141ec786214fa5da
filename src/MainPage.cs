/*
 * Drives the main menu: four panels (top scores, help, quit, ad) slide in and out by
 * TweenPosition, with one flag per panel. Opening a panel while another is shown first resets all
 * of them, so these methods leave at most one open; calling the same show method again hides
 * everything. Update blocks the play button while the top or help panel is open. It also mirrors
 * the audio preference on the sound icon and this object's AudioSource, and toggles the quit panel
 * on Escape.
 */
using UnityEngine;
using System.Collections;

public class MainPage : MonoBehaviour {

    public GameObject topPanel;

    public GameObject helpPanel;

    public GameObject quitPanel;

    public GameObject AdPanel;

    bool topShow;

    bool helpShow;

    bool quitShow;

    bool adshow;

    BoxCollider playbutton;
  
    /// <summary>
    /// Sound icon; white while the audio preference is 0 (sound on), red otherwise.
    /// </summary>
    public UISprite audio;
	void Start () {
        playbutton = GameObject.Find("Button Play").GetComponent<BoxCollider>();
	}
	
	// Update is called once per frame
    
	void Update () {
        if (topShow == true || helpShow == true)
        {
            playbutton.enabled = false;
        }
        else
        {
            playbutton.enabled = true;
        }
        // Read every frame so a toggle by Audio shows on the next frame.
        int audioOn = PlayerPrefs.GetInt("audio");
        if (audioOn == 0)
        {
            audio.color = Color.white;
            this.gameObject.GetComponent<AudioSource>().enabled = true;
        }
        else
        {
            audio.color = Color.red;
            this.gameObject.GetComponent<AudioSource>().enabled = false;
        }     
      
      
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (quitShow == false)
            {
                if (helpShow == true || topShow == true || adshow == true)
                {
                    ResetPanel();
                }
                TweenPosition.Begin(quitPanel, 0.5f, new Vector3(0, 20, -5));
                // StartCoroutine runs WaitOneSencond up to its first yield at once, so quitShow is
                // already true on return; only the log waits a frame.
                StartCoroutine("WaitOneSencond");    
            }
            else
            {
                ResetPanel();
            }
        }
	}
    IEnumerator WaitOneSencond()
    {
        quitShow = true;
        yield return null;
        Debug.Log("WaitOneSencond");
    }
    void Play()
    {
        // Loads the Jump scene, whose Start loads the Image scene asynchronously.
        Application.LoadLevel("Jump");
    }
    void ShowTop()
    {
        if (topShow == false)
        {
            // Resetting hides every panel and clears all flags; topShow is set again below.
            if (helpShow == true || quitShow == true || adshow == true)
            {
                ResetPanel();
            }
            TweenPosition.Begin(topPanel, 0.5f, new Vector3(0, -50, -1));
            topShow = true;
        }
        else
        {
            ResetPanel();
        }
    }
    void ShowHelp()
    {
        if (helpShow == false)
        {
            if (topShow == true || quitShow == true || adshow == true)
            {
                ResetPanel();
            }
            TweenPosition.Begin(helpPanel, 0.5f, new Vector3(0, -50, -1));
            helpShow = true;
        }
        else
        {
            ResetPanel();
        }
    }
    void ShowAdPacnel()
    {
        if (adshow == false)
        {
            if (topShow == true || helpShow == true || quitShow == true)
            {
                ResetPanel();
            }
            TweenPosition.Begin(AdPanel, 0.5f, new Vector3(0, -50, -5));
            adshow = true;
        }
        else
        {
            ResetPanel();
        }
    }
    /// <summary>
    /// Each panel leaves in its own direction: top down to y -1000, help left to x -1000, quit up
    /// to y 1000 over 1 s, and ad right to x 1000.
    /// </summary>
    void ResetPanel()
    {
        TweenPosition.Begin(topPanel, 0.5f, new Vector3(0, -1000, -1));
        topShow = false;
        TweenPosition.Begin(helpPanel, 0.5f, new Vector3(-1000, -50, -1));
        helpShow = false;
        TweenPosition.Begin(quitPanel, 1f, new Vector3(0,1000, -5));
        quitShow = false;
        TweenPosition.Begin(AdPanel, 0.5f, new Vector3(1000, 0, -5));
        adshow = false;
    }

    void Quit()
    {
        Application.Quit();
    }
    void NotQuit()
    {
        ResetPanel();
    }
    /// <summary>
    /// Flips the audio preference between 0 (on) and 1 (off). A missing key reads as 0, so the
    /// first call turns sound off; EffectShow reads the preference in its Start.
    /// </summary>
    void Audio()
    {
        int audioOn = PlayerPrefs.GetInt("audio");
        if(audioOn==0){
            PlayerPrefs.SetInt("audio",1);
        }
        else{
            PlayerPrefs.SetInt("audio",0);
        }
    }
}
