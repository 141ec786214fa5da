using UnityEngine;

public class Jump : MonoBehaviour {
    // Use this for initialization
	void Start () {
        // A loader scene that only starts the "Image" scene loading asynchronously.
        Application.LoadLevelAsync("Image");
	}

    // Update is called once per frame
    void Update()
    {
     
	}
}
