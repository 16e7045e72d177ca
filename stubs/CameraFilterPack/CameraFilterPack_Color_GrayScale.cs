// Stand-in for Camera Filter Pack's CameraFilterPack_Color_GrayScale (plug-in not available): a camera effect switched
// on and off through enabled; nothing is rendered.
using UnityEngine;

public class CameraFilterPack_Color_GrayScale : MonoBehaviour
{
}
