// Stand-in for Unity's rendering components UnityEngine.Camera / Canvas / CanvasGroup / Renderer / SpriteRenderer /
// MeshRenderer / TextMesh / RenderSettings (engine not available): state only, nothing is drawn; the camera does its
// screen/world maths on the host's Screen size.
using System;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public class Camera : Behaviour
    {
        float? m_Aspect;

        // the first enabled camera tagged MainCamera (else the first one named "Main Camera")
        public static Camera main
        {
            get
            {
                Camera[] all = FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray();
                return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault(c => c.name == "Main Camera");
            }
        }

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

        /// <summary>
        /// This is always the full screen size, unlike Unity, where the camera's viewport rect
        /// scales it.
        /// </summary>
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        // the screen's width over height unless set
        public float aspect
        {
            get { return m_Aspect ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); }
            set { m_Aspect = value; }
        }

        public void ResetAspect() { m_Aspect = null; }

        // half the height of the view at that distance in front of the camera
        float HalfHeight(float distance)
        {
            return orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        // screen pixels (x, y) and the distance in front of the camera (z)
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = HalfHeight(local.z);
            if (halfH == 0f) return new Vector3(pixelWidth * 0.5f, pixelHeight * 0.5f, local.z);
            float halfW = halfH * aspect;
            return new Vector3((local.x / halfW + 1f) * 0.5f * pixelWidth, (local.y / halfH + 1f) * 0.5f * pixelHeight, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfH = HalfHeight(position.z);
            float halfW = halfH * aspect;
            Vector3 local = new Vector3((position.x / pixelWidth * 2f - 1f) * halfW, (position.y / pixelHeight * 2f - 1f) * halfH, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 direction = orthographic ? transform.forward : origin - transform.position;
            return new Ray(origin, direction);
        }
    }

    public class Canvas : Behaviour
    {
        float m_ScaleFactor = 1f;

        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;

        public bool isRootCanvas { get { return transform.parent == null || transform.parent.GetComponentsInParent<Canvas>().Length == 0; } }

        public Canvas rootCanvas
        {
            get
            {
                Canvas[] up = GetComponentsInParent<Canvas>();
                return up.Length == 0 ? this : up[up.Length - 1];
            }
        }

        // a root canvas with a CanvasScaler gets its scale from it (Unity's scaler sets it every frame)
        public float scaleFactor
        {
            get
            {
                CanvasScaler scaler = isRootCanvas ? GetComponents<CanvasScaler>().FirstOrDefault(s => s.enabled) : null;
                if (scaler == null) return m_ScaleFactor;
                if (scaler.uiScaleMode == CanvasScaler.ScaleMode.ConstantPixelSize) return scaler.scaleFactor;
                if (scaler.uiScaleMode != CanvasScaler.ScaleMode.ScaleWithScreenSize) return m_ScaleFactor;
                Vector2 reference = scaler.referenceResolution;
                float w = Screen.width / reference.x, h = Screen.height / reference.y;
                switch (scaler.screenMatchMode)
                {
                    case CanvasScaler.ScreenMatchMode.Expand: return Math.Min(w, h);
                    case CanvasScaler.ScreenMatchMode.Shrink: return Math.Max(w, h);
                    default:
                        float log = Mathf.Lerp((float)Math.Log(w, 2), (float)Math.Log(h, 2), scaler.matchWidthOrHeight);
                        return (float)Math.Pow(2, log);
                }
            }
            set { m_ScaleFactor = value; }
        }
    }

    public class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public class Renderer : Component
    {
        Material[] m_Materials;
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>
        /// Visibility here is only enabled and active in the hierarchy, unlike Unity, where it is
        /// true only while some camera actually sees the renderer.
        /// </summary>
        public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }

        // one blank material named after the object until the scripts set others
        Material[] Slots
        {
            get
            {
                if (m_Materials == null) m_Materials = new[] { new Material(Shader.Find("Standard")) { name = name + " (Instance)" } };
                return m_Materials;
            }
        }

        public Material sharedMaterial
        {
            get { return Slots.Length == 0 ? null : Slots[0]; }
            set { SetFirst(value); }
        }

        public Material material
        {
            // This returns the shared material itself, unlike Unity, where reading material makes
            // a copy for this renderer on first access.
            get { return sharedMaterial; }
            set { SetFirst(value); }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])Slots.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material[] materials
        {
            // This clones the array but returns the same materials, unlike Unity, where reading
            // materials gives copies for this renderer.
            get { return sharedMaterials; }
            set { sharedMaterials = value; }
        }

        void SetFirst(Material m)
        {
            if (Slots.Length == 0) m_Materials = new[] { m };
            else m_Materials[0] = m;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1f;
        public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }
}
