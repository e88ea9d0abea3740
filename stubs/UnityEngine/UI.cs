// A plain stand-in for the Unity engine's UI, events, scenes and TextMeshPro: the members the
// scripts use, holding their values; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        internal readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
        public Type type;
        public float pixelsPerUnitMultiplier = 1;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Behaviour
    {
        [SerializeField] float m_Value;
        public bool interactable = true;
        public RectTransform fillRect;

        public float value
        {
            get => m_Value;
            set => m_Value = Mathf.Clamp01(value);
        }
    }

    public class Mask : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        /// <summary>
        /// Every Scene value gives all the roots the engine holds in this stub, unlike Unity, where
        /// each scene lists only its own root objects.
        /// </summary>
        public GameObject[] GetRootGameObjects() => Engine.roots.ToArray();
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene();
    }
}

namespace TMPro
{
    using UnityEngine;

    public enum TextAlignmentOptions { Center }
    public enum HorizontalAlignmentOptions { Center, Right }
    public enum VerticalAlignmentOptions { Middle }

    public class TMP_Text : Behaviour
    {
        public string text = "";
        public float fontSize = 36;
        public Color color = new Color(1, 1, 1);
        public TextAlignmentOptions alignment;
        public HorizontalAlignmentOptions horizontalAlignment;
        public VerticalAlignmentOptions verticalAlignment;
        public Vector4 margin;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
