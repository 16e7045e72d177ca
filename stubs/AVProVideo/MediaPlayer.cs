// Stand-in for RenderHeads AVPro Video (MediaPlayer, IMediaControl, DisplayUGUI; plug-in not available): no video is
// decoded here, so there is nothing to play or close.
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public interface IMediaControl
    {
        void CloseVideo();
    }

    public class MediaPlayer : MonoBehaviour
    {
        class NoVideo : IMediaControl
        {
            public void CloseVideo() { }
        }

        static readonly IMediaControl control = new NoVideo();

        public IMediaControl Control { get { return control; } }
    }

    public class DisplayUGUI : MonoBehaviour
    {
    }
}
