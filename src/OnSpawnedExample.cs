using PathologicalGames;
using UnityEngine;


/// <summary>
/// This is the design you would use for your pooled objects. Rather than an Awake() you would
/// use OnSpawned() for your initialization and OnDspawned() for your "deactivation". You use
/// Spawn() to grab an instance from the pool and you use Despawn() to return it to the pool.
/// It is pretty self-explanitory. Walk through each of the examples; comments are on the first scene.
/// 
/// Always use Despawn() in lieu of Destroy() unless you really want to get rid of your object.
/// If you see errors like, "cannot access a destroyed..." you've probably Destroyed an object
/// that was instantiated by SpawnPool.
/// </summary>
public class OnSpawnedExample : MonoBehaviour
{
    /// <summary>
    /// SpawnPool sends this each time the instance is taken from the pool, so per-use setup belongs
    /// here rather than in Awake.
    /// </summary>
    void OnSpawned(SpawnPool pool)
    {
        Debug.Log(string.Format("OnSpawnedExample | OnSpawned running for '{0}' in pool '{1}'.",
            name, pool.poolName));
    }

    /// <summary>
    /// Sent when the instance goes back to the pool, which keeps the object for the next Spawn.
    /// </summary>
    void OnDespawned(SpawnPool pool)
    {
        Debug.Log(string.Format("OnSpawnedExample | OnDespawned unning for '{0}' in pool '{1}'.",
            name, pool.poolName));
    }
}
