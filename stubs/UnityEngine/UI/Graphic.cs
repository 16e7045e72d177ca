// Stand-in for Unity's UnityEngine.UI.Graphic / MaskableGraphic / Text / Image (engine not available): what they show,
// kept as state (text, sprite, colour, fill); nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultUI;

        protected Material m_Material;
        Color m_Color = Color.white;

        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultUI == null) s_DefaultUI = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
                return s_DefaultUI;
            }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }

        /// <summary>
        /// Takes the nearest Canvas found, enabled or not, on every read; Unity caches the first
        /// one that is active and enabled.
        /// </summary>
        public Canvas canvas
        {
            get
            {
                Canvas[] found = GetComponentsInParent<Canvas>();
                return found.Length == 0 ? null : found[0];
            }
        }

        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { m_Material = value; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Text : MaskableGraphic
    {
        string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
        public bool supportRichText { get; set; } = true;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }

        float m_FillAmount = 1f;

        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get; set; }
        public Type type { get; set; } = Type.Simple;
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public int fillOrigin { get; set; }
        public bool fillClockwise { get; set; } = true;
        public bool preserveAspect { get; set; }

        // 0..1, as Unity clamps it
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public override Material material
        {
            get { return base.material; }
            set { base.material = value; }
        }

        // the sprite's size in UI units (100 pixels per unit on the canvas)
        public void SetNativeSize()
        {
            Sprite s = overrideSprite != null ? overrideSprite : sprite;
            if (s == null) return;
            float ppu = s.pixelsPerUnit / 100f;
            // Only sizeDelta changes here; Unity also sets anchorMax to anchorMin, so a stretched
            // rect stays stretched in this stub.
            rectTransform.sizeDelta = new Vector2(s.rect.width / ppu, s.rect.height / ppu);
        }
    }
}
