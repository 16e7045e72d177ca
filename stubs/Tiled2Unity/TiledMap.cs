// Stand-in for the Tiled2Unity importer's TiledMap component (Tiled2Unity; importer not available): the map prefab's
// root component; the game only fetches it.
using UnityEngine;

namespace Tiled2Unity
{
    public class TiledMap : MonoBehaviour
    {
    }
}
