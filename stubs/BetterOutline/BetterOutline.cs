// Stand-in for BetterOutline, an outside replacement of UGUI's Outline effect (not in the game's code; not available):
// holds the outline colour; nothing is drawn.
using UnityEngine;

public class BetterOutline : MonoBehaviour
{
    [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

    public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
}
