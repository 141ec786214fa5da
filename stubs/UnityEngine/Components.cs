// Stand-in for the Unity engine's built-in components: Camera, AudioSource and BoxCollider, and
// for the bridge to the phone's Java side (AndroidJavaClass, AndroidJavaObject). There is no
// renderer, no sound device and no phone: sounds are noted by name, and Java calls are written out.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>One world unit a screen pixel, the camera over the screen's centre.</summary>
    public class Camera : Behaviour
    {
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return transform.position + new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3(d.x + Screen.width / 2f, d.y + Screen.height / 2f, d.z);
        }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>The sounds started (played, or enabled to play), by object name, for the host to show.</summary>
        public static readonly List<string> started = new List<string>();

        public void Play()
        {
            started.Add(gameObject.name);
        }

        public void PlayDelayed(float delay)
        {
            Play();
        }

        internal override void OnEnabled()
        {
            started.Add(gameObject.name);
        }
    }

    public class BoxCollider : Component
    {
        public bool enabled = true;
    }

    public class AndroidJavaObject
    {
        protected readonly string m_Name;

        public AndroidJavaObject(string className)
        {
            m_Name = className;
        }

        /// <summary>No phone here: the call is written out as a line, and nothing is shown.</summary>
        public void Call(string methodName)
        {
            Console.WriteLine("[Android] " + m_Name + "." + methodName + "() asked; no phone here, nothing shown");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
        {
            return (T)new AndroidJavaObject(m_Name + "." + fieldName);
        }
    }
}
