// Stand-in for the pooling library, which is not to be had here: a small working replacement with
// the members the samples call. A SpawnPool registers itself by poolName when it awakes, reuses a
// despawned instance of a prefab before cloning a new one, and sends OnSpawned and OnDespawned to
// the instance. A spawned ParticleSystem comes back to its pool once it is no longer alive.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();
        readonly Dictionary<string, System.Action<SpawnPool>> onCreated = new Dictionary<string, System.Action<SpawnPool>>();

        public SpawnPool this[string poolName] { get { return pools[poolName]; } }

        /// <summary>Runs the delegate once, when a pool of that name is created.</summary>
        public void AddOnCreatedDelegate(string poolName, System.Action<SpawnPool> createdDelegate)
        {
            onCreated.TryGetValue(poolName, out System.Action<SpawnPool> before);
            onCreated[poolName] = before + createdDelegate;
        }

        internal void Add(SpawnPool pool)
        {
            pools[pool.poolName] = pool;
            if (onCreated.Remove(pool.poolName, out System.Action<SpawnPool> created)) created(pool);
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName;
        readonly Dictionary<Transform, GameObject> prefabOf = new Dictionary<Transform, GameObject>();
        readonly List<Transform> despawned = new List<Transform>();

        void Awake()
        {
            PoolManager.Pools.Add(this);
        }

        public T Spawn<T>(T prefab, Vector3 pos, Quaternion rot) where T : Component
        {
            Transform inst = despawned.Find(t => prefabOf[t] == prefab.gameObject);
            if (inst != null)
            {
                despawned.Remove(inst);
                inst.position = pos;
                inst.rotation = rot;
                inst.gameObject.SetActive(true);
            }
            else
            {
                inst = Instantiate(prefab.gameObject, pos, rot).transform;
                inst.name = prefab.name + " " + (prefabOf.Count + 1);
                inst.parent = transform;
                prefabOf[inst] = prefab.gameObject;
            }
            Engine.Send(inst.gameObject, "OnSpawned", this);
            ParticleSystem emitter = inst.GetComponent<ParticleSystem>();
            if (emitter != null) StartCoroutine(DespawnWhenDone(emitter));
            return inst.GetComponent<T>();
        }

        public void Despawn(Transform instance, float seconds)
        {
            StartCoroutine(DespawnLater(instance, seconds));
        }

        IEnumerator DespawnLater(Transform instance, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            Despawn(instance);
        }

        IEnumerator DespawnWhenDone(ParticleSystem emitter)
        {
            while (emitter.IsAlive(true)) yield return null;
            Despawn(emitter.transform);
        }

        void Despawn(Transform instance)
        {
            if (despawned.Contains(instance)) return;
            Engine.Send(instance.gameObject, "OnDespawned", this);
            instance.gameObject.SetActive(false);
            despawned.Add(instance);
        }
    }
}
