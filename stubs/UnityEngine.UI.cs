// Stand-in for Unity's UI (UnityEngine.UI), events (UnityEngine.Events) and scene loading
// (UnityEngine.SceneManagement): texts, images and buttons keep their state; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0, 1); }
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the next frame, destroys the root objects not kept by DontDestroyOnLoad and builds the scene.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!Host.scenes.ContainsKey(sceneName)) throw new ArgumentException("Scene not registered: " + sceneName);
            Host.sceneToLoad = sceneName;
        }
    }
}
