// Stand-in for UMovie, an outside frame-sequence movie component on a UI image (not in the game's code; not available):
// StartPlay starts the clip; there are no frames here, so it only keeps that it plays.
using UnityEngine;

public class UMovie : MonoBehaviour
{
    [System.NonSerialized] public bool isPlaying;

    public void StartPlay()
    {
        isPlaying = true;
    }
}
