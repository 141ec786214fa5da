// Stand-in for the NGUI interface kit's input: UICamera, which turns a touch into OnClick on the
// touched object, and UIButtonMessage, which passes a click on to a target. The host calls
// UICamera.Click for each touch; there is no touch screen.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static Camera currentCamera;
    public static Vector2 lastTouchPosition;

    /// <summary>
    /// A touch at a screen point on an object: OnClick reaches it if it is active and its collider
    /// is enabled.
    /// </summary>
    public static void Click(GameObject target, Vector2 screenPosition)
    {
        lastTouchPosition = screenPosition;
        currentCamera = FindObjectOfType<UICamera>().GetComponent<Camera>();
        BoxCollider box = target.GetComponent<BoxCollider>();
        if (target.activeInHierarchy && box != null && box.enabled) target.SendMessage("OnClick");
    }
}

public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        (target != null ? target : gameObject).SendMessage(functionName, gameObject);
    }
}
