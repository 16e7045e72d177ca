// Stand-in for Unity's UnityEngine.UI.InputField / Dropdown (engine not available): text and choice as state,
// onValueChanged / onEndEdit raised like Unity's; typing and choosing come from StubInput (the host's type).
using System.Collections.Generic;
using System.Text;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public enum ContentType { Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5, EmailAddress = 6, Password = 7, Pin = 8, Custom = 9 }
        public enum LineType { SingleLine = 0, MultiLineSubmit = 1, MultiLineNewline = 2 }

        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        string m_Text = "";
        Text m_TextComponent;
        Graphic m_Placeholder;
        OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        SubmitEvent m_OnEndEdit = new SubmitEvent();

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public int characterLimit { get; set; }
        /// <summary>
        /// Setting the content type changes nothing else here; Unity's setter also forces
        /// single-line input for every type but Standard, Autocorrected and Custom.
        /// </summary>
        public ContentType contentType { get; set; } = ContentType.Standard;
        public LineType lineType { get; set; } = LineType.SingleLine;
        public char asteriskChar { get; set; } = '*';
        public bool readOnly { get; set; }

        // the default InputField's children: "Text" shows the text, "Placeholder" the hint (built on lookup on a prefab's object)
        public Text textComponent
        {
            get
            {
                if (m_TextComponent == null) m_TextComponent = ChildText("Text");
                return m_TextComponent;
            }
            set { m_TextComponent = value; UpdateLabel(); }
        }

        public Graphic placeholder
        {
            get
            {
                if (m_Placeholder == null) m_Placeholder = ChildText("Placeholder");
                return m_Placeholder;
            }
            set { m_Placeholder = value; UpdateLabel(); }
        }

        Text ChildText(string child)
        {
            Transform t = transform.Find(child);
            return t == null ? null : t.GetComponent<Text>();
        }

        // the text keeps the characters the content type accepts, up to the character limit; onValueChanged when it changes
        public string text
        {
            get { return m_Text; }
            set
            {
                string v = Validate(value ?? "");
                if (m_Text == v) return;
                m_Text = v;
                UpdateLabel();
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        public bool isFocused { get; private set; }

        /// <summary>
        /// isFocused turns true at once here, while Unity only focuses the field on its next
        /// update.
        /// </summary>
        public void ActivateInputField() { if (IsActive() && IsInteractable()) isFocused = true; }

        public void DeactivateInputField()
        {
            if (!isFocused) return;
            isFocused = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        string Validate(string value)
        {
            value = value.Replace("\0", "");
            if (lineType == LineType.SingleLine) value = value.Replace("\n", "").Replace("\t", "");
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                if (characterLimit > 0 && sb.Length >= characterLimit) break;
                if (Accepts(sb, c)) sb.Append(c);
            }
            return sb.ToString();
        }

        bool Accepts(StringBuilder sofar, char c)
        {
            // Name and EmailAddress accept any character here, where Unity validates them;
            // char.IsDigit and char.IsLetterOrDigit also take non-ASCII digits and letters, which
            // Unity's checks against '0'-'9' and 'A'-'Z'/'a'-'z' reject.
            switch (contentType)
            {
                case ContentType.IntegerNumber:
                    return char.IsDigit(c) || c == '-' && sofar.Length == 0;
                case ContentType.DecimalNumber:
                    return char.IsDigit(c) || c == '-' && sofar.Length == 0 || c == '.' && sofar.ToString().IndexOf('.') < 0;
                case ContentType.Pin:
                    return char.IsDigit(c);
                case ContentType.Alphanumeric:
                    return char.IsLetterOrDigit(c);
                default:
                    return true;
            }
        }

        void UpdateLabel()
        {
            // a password or pin shows as asterisks
            Text label = textComponent;
            if (label != null)
                label.text = contentType == ContentType.Password || contentType == ContentType.Pin ? new string(asteriskChar, m_Text.Length) : m_Text;
            Graphic hint = placeholder;
            if (hint != null) hint.enabled = m_Text.Length == 0;
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }

            public string text { get; set; }
            public Sprite image { get; set; }
        }

        public class DropdownEvent : UnityEvent<int> { }

        List<OptionData> m_Options = new List<OptionData>();
        int m_Value;
        Text m_CaptionText;
        DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options
        {
            get { return m_Options; }
            set { m_Options = value; RefreshShownValue(); }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        // the default Dropdown's "Label" child (built on lookup on a prefab's object)
        public Text captionText
        {
            get
            {
                if (m_CaptionText == null)
                {
                    Transform t = transform.Find("Label");
                    if (t != null) m_CaptionText = t.GetComponent<Text>();
                }
                return m_CaptionText;
            }
            set { m_CaptionText = value; RefreshShownValue(); }
        }

        public Image captionImage { get; set; }

        // clamped to the options; shown in the caption; onValueChanged when it changes
        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, options.Count - 1);
                RefreshShownValue();
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public void RefreshShownValue()
        {
            OptionData data = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value] : null;
            Text caption = captionText;
            if (caption != null) caption.text = data != null && data.text != null ? data.text : "";
            // The caption image keeps its enabled state here; Unity also enables it only when the
            // chosen option has a sprite.
            if (captionImage != null) captionImage.sprite = data != null ? data.image : null;
        }

        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); RefreshShownValue(); }

        public void AddOptions(List<string> options)
        {
            foreach (string s in options) m_Options.Add(new OptionData(s));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }
    }
}
