// Stand-in for TextMesh Pro's TMP_Text (headless): holds text, fontSize and alignment; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [TextArea(5, 10)]
        [SerializeField]
        protected string m_text = string.Empty;
        [SerializeField]
        protected float m_fontSize = 36f;
        [SerializeField]
        protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;

        public virtual string text
        {
            get { return m_text; }
            // The text is only stored here, where TextMesh Pro also marks its mesh and layout for
            // a rebuild.
            set { m_text = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public virtual TextAlignmentOptions alignment
        {
            get { return m_textAlignment; }
            set { m_textAlignment = value; }
        }
    }
}
