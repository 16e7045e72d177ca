// Stand-in for Path-o-logical Games' PoolManager SpawnPool (PathologicalGames; plug-in not available): instances of a
// prefab are made once, parked inactive on Despawn and handed out again by Spawn.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        readonly Dictionary<GameObject, List<Transform>> despawned = new Dictionary<GameObject, List<Transform>>();
        readonly Dictionary<Transform, GameObject> prefabOf = new Dictionary<Transform, GameObject>();
        readonly Dictionary<GameObject, int> madeCount = new Dictionary<GameObject, int>();

        public Transform Spawn(GameObject prefab)
        {
            List<Transform> parked;
            Transform inst = null;
            if (despawned.TryGetValue(prefab, out parked))
            {
                while (parked.Count > 0 && inst == null)
                {
                    inst = parked[parked.Count - 1];
                    parked.RemoveAt(parked.Count - 1);
                    if (inst == null) inst = null;   // destroyed meanwhile
                }
            }
            if (inst == null)
            {
                GameObject go = (GameObject)Object.Instantiate(prefab);
                int n;
                madeCount.TryGetValue(prefab, out n);
                madeCount[prefab] = ++n;
                go.name += n.ToString("000");
                inst = go.transform;
                prefabOf[inst] = prefab;
            }
            inst.parent = transform;
            // Unlike PoolManager's SpawnPool, this stub sends no OnSpawned message to the instance
            // here, and Despawn sends no OnDespawned message.
            inst.gameObject.SetActive(true);
            return inst;
        }

        public void Despawn(Transform instance)
        {
            GameObject prefab;
            if (instance == null || !prefabOf.TryGetValue(instance, out prefab))
            {
                Debug.LogError("SpawnPool " + name + ": " + (instance == null ? "null" : instance.name) + " was not spawned by this pool");
                return;
            }
            instance.gameObject.SetActive(false);
            instance.parent = transform;
            List<Transform> parked;
            if (!despawned.TryGetValue(prefab, out parked)) despawned[prefab] = parked = new List<Transform>();
            if (!parked.Contains(instance)) parked.Add(instance);
        }
    }
}
