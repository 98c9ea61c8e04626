using UnityEngine;
using System.Collections;
using PathologicalGames;


/// <summary>
/// Particle Emitting Gameobjects should be spawned (and Despawned) by a script
/// placed along with it. You do not need to allocate Spawn and Despawn timings, gameobject lifetimes system can be used to despawn after
/// length of spawn lifetime exceeded, usually spawned length(played length) + particle duration(lifetime)
/// See the ReallySimple*Spawner's for examples.
/// </summary>
public class ReallySimpleParticleSpawner : MonoBehaviour {
	public string poolName;
	public ParticleSystem prefab;

	// Seconds between spawns
	public float spawnInterval = 1.0f;

    //Start Coroutine Spawner
    private void Start () {
		// Spawns immediately, then every spawnInterval seconds, until this GameObject is
		// deactivated or destroyed.
		StartCoroutine(ParticleSpawner());
	}

    //Spawn Forever Loop
    private IEnumerator ParticleSpawner () {
        while(true) {
            // The pool is looked up by name on every pass, so one must be registered under
            // poolName for as long as the loop runs.
            PoolManager.Pools[poolName].Spawn(prefab, transform.position, transform.rotation);
            yield return new WaitForSeconds(spawnInterval);
        }
	}
}
