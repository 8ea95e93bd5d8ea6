// Stand-in for the Unity engine's uGUI, event system and TextMesh Pro parts: state and clicks, nothing drawn.
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action calls;
        public void AddListener(Action call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T0>
    {
        Action<T0> calls;
        public void AddListener(Action<T0> call) => calls += call;
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace TMPro
{
    public struct TMP_LinkInfo
    {
        internal string linkID;
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;

        public string GetLinkID() => linkID;
    }

    public class TMP_TextInfo
    {
        public int linkCount;
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
    }

    public class TMP_Text : Behaviour
    {
        string m_text = "";
        internal string shownText = "";
        public TMP_TextInfo textInfo = new TMP_TextInfo();

        // <link="ID">…</link> tags are taken out of the text shown, and kept in textInfo.linkInfo.
        public string text
        {
            get => m_text;
            set
            {
                m_text = value;
                var shown = new StringBuilder();
                var links = new List<TMP_LinkInfo>();
                int from = 0;
                // Only link tags are removed, so other rich-text tags such as <b> stay in the
                // shown text, whereas TextMesh Pro strips every tag it knows.
                foreach (Match m in Regex.Matches(value, "<link=\"(.*?)\">(.*?)</link>"))
                {
                    shown.Append(value, from, m.Index - from);
                    links.Add(new TMP_LinkInfo { linkID = m.Groups[1].Value, linkTextfirstCharacterIndex = shown.Length, linkTextLength = m.Groups[2].Length });
                    shown.Append(m.Groups[2].Value);
                    from = m.Index + m.Length;
                }
                shownText = shown.Append(value, from, value.Length - from).ToString();
                textInfo.linkInfo = links.ToArray();
                textInfo.linkCount = links.Count;
            }
        }
    }

    public static class TMP_TextUtilities
    {
        // Characters are laid on a grid from the top left of the text's rect, wrapped at its width.
        public const float CharWidth = 10, LineHeight = 20;

        /// <summary>
        /// The camera argument is ignored, whereas TextMesh Pro uses it to map the position onto a
        /// canvas that is not an overlay.
        /// </summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            var c = new Vector3[4];
            ((RectTransform)text.transform).GetWorldCorners(c);
            int perLine = Mathf.Max(1, (int)((c[2].x - c[0].x) / CharWidth)), line = 0, column = 0;
            for (int i = 0; i < text.shownText.Length; i++)
            {
                if (text.shownText[i] == '\n' || column == perLine)
                {
                    line++;
                    column = 0;
                    if (text.shownText[i] == '\n') continue;
                }
                float left = c[1].x + column++ * CharWidth, top = c[1].y - line * LineHeight;
                if (position.x < left || position.x >= left + CharWidth || position.y > top || position.y <= top - LineHeight) continue;
                for (int l = 0; l < text.textInfo.linkCount; l++)
                {
                    var link = text.textInfo.linkInfo[l];
                    if (i >= link.linkTextfirstCharacterIndex && i < link.linkTextfirstCharacterIndex + link.linkTextLength) return l;
                }
            }
            return -1;
        }
    }

    public class TMP_Dropdown : Behaviour
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) => this.text = text;
        }

        int m_Value;
        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        public int value
        {
            get => m_Value;
            set
            {
                value = Math.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (value == m_Value) return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
        }
    }
}
