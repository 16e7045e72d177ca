// Stand-in for TFTRadarChart, an outside UI radar-chart graphic (not in the game's code; not available): holds the value
// of each axis (0..1); nothing is drawn. The game's chart has five axes (src/Role.cs writes values[0..4]).
using UnityEngine;

public class TFTRadarChart : MonoBehaviour
{
    public float[] values = new float[5];
}
