// Stand-in for TextMesh Pro (TMPro): keeps the text, colour and visible-character count, and builds a plain text info (one character entry and one 4-vertex quad per character after rich-text tags) so vertex effects can run. Nothing is drawn. Not the real library.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace TMPro
{
    // A list of listeners called in the order they were added.
    public class FastAction<A>
    {
        private readonly List<Action<A>> delegates = new List<Action<A>>();

        public void Add(Action<A> rhs)
        {
            if (rhs != null && !delegates.Contains(rhs))
                delegates.Add(rhs);
        }

        public void Remove(Action<A> rhs)
        {
            delegates.Remove(rhs);
        }

        public void Call(A a)
        {
            foreach (var d in delegates.ToArray())
                d(a);
        }
    }

    public static class TMPro_EventManager
    {
        // Raised with the text component each time its text info is rebuilt.
        public static readonly FastAction<Object> TEXT_CHANGED_EVENT = new FastAction<Object>();
    }

    public struct TMP_CharacterInfo
    {
        public bool isVisible;             // a glyph (not white space) within maxVisibleCharacters
        public int materialReferenceIndex; // always 0: one font material
        public float pointSize;
        public int vertexIndex;            // first of its 4 vertices in meshInfo[0].vertices
    }

    public struct TMP_MeshInfo
    {
        public Mesh mesh;
        public Vector3[] vertices;
    }

    public class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[0];

        public TMP_TextInfo(TMP_Text textComponent)
        {
            this.textComponent = textComponent;
        }

        // A copy of each mesh's vertices, to animate from while the live arrays are changed.
        public TMP_MeshInfo[] CopyMeshInfoVertexData()
        {
            var copy = new TMP_MeshInfo[meshInfo.Length];
            for (int i = 0; i < meshInfo.Length; i++)
            {
                copy[i].mesh = meshInfo[i].mesh;
                copy[i].vertices = meshInfo[i].vertices != null
                    ? (Vector3[])meshInfo[i].vertices.Clone()
                    : new Vector3[0];
            }
            return copy;
        }
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected int m_maxVisibleCharacters = 99999;

        // Not serialized: an Instantiate copy builds its own.
        [NonSerialized] private TMP_TextInfo m_textInfo;

        public virtual string text
        {
            get { return m_text; }
            set
            {
                value = value ?? string.Empty;
                if (value == m_text && m_textInfo != null && m_textInfo.textComponent == this)
                    return;
                m_text = value;
                Rebuild();
            }
        }

        public int maxVisibleCharacters
        {
            get { return m_maxVisibleCharacters; }
            set
            {
                if (value == m_maxVisibleCharacters)
                    return;
                m_maxVisibleCharacters = value;
                Rebuild();
            }
        }

        // Always up to date with text and maxVisibleCharacters; the same object across rebuilds.
        public TMP_TextInfo textInfo
        {
            get
            {
                if (m_textInfo == null || m_textInfo.textComponent != this)
                    Rebuild();
                return m_textInfo;
            }
        }

        public void ForceMeshUpdate()
        {
            Rebuild();
        }

        // Unity would upload the mesh to the canvas here; the mesh already holds the vertices.
        public virtual void UpdateGeometry(Mesh mesh, int index)
        {
        }

        // Rebuilds the text info in place and raises TEXT_CHANGED_EVENT.
        private void Rebuild()
        {
            if (m_textInfo == null || m_textInfo.textComponent != this)
                m_textInfo = new TMP_TextInfo(this);

            var chars = new List<KeyValuePair<char, int>>();
            ParseRichText(m_text ?? string.Empty, chars);

            int count = chars.Count;
            var info = m_textInfo;
            info.characterCount = count;
            info.characterInfo = new TMP_CharacterInfo[count];

            if (info.meshInfo.Length != 1)
                info.meshInfo = new TMP_MeshInfo[1];
            if (info.meshInfo[0].mesh == null)
                info.meshInfo[0].mesh = new Mesh();

            // One quad per character on one line, left to right: bottom-left, top-left,
            // top-right, bottom-right, as TMP orders them.
            var vertices = new Vector3[count * 4];
            float advance = m_fontSize * 0.5f;
            for (int i = 0; i < count; i++)
            {
                char c = chars[i].Key;
                info.characterInfo[i] = new TMP_CharacterInfo
                {
                    isVisible = !char.IsWhiteSpace(c) && i < m_maxVisibleCharacters,
                    materialReferenceIndex = 0,
                    pointSize = m_fontSize,
                    vertexIndex = i * 4,
                };
                float x = i * advance;
                vertices[i * 4 + 0] = new Vector3(x, 0f, 0f);
                vertices[i * 4 + 1] = new Vector3(x, m_fontSize, 0f);
                vertices[i * 4 + 2] = new Vector3(x + advance, m_fontSize, 0f);
                vertices[i * 4 + 3] = new Vector3(x + advance, 0f, 0f);
            }

            info.meshInfo[0].vertices = vertices;
            info.meshInfo[0].mesh.vertices = vertices;

            TMPro_EventManager.TEXT_CHANGED_EVENT.Call(this);
        }

        // The shown characters with their source index: a tag (<b>, </color>, <color=#fff>,
        // <#ff0000>, <size=50%>...) is left out; "<br>" is a line break. A '<' that opens no tag
        // is shown as it is.
        private static void ParseRichText(string s, List<KeyValuePair<char, int>> chars)
        {
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (c == '<')
                {
                    int close = s.IndexOf('>', i + 1);
                    if (close > i + 1 && IsTag(s, i + 1, close))
                    {
                        string name = s.Substring(i + 1, close - i - 1).Trim().ToLowerInvariant();
                        if (name == "br")
                            chars.Add(new KeyValuePair<char, int>('\n', i));
                        i = close + 1;
                        continue;
                    }
                }
                chars.Add(new KeyValuePair<char, int>(c, i));
                i++;
            }
        }

        private static bool IsTag(string s, int start, int end)
        {
            char first = s[start];
            if (!(char.IsLetter(first) || first == '#' || first == '/'))
                return false;
            for (int k = start; k < end; k++)
                if (s[k] == '<')
                    return false;
            return true;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
