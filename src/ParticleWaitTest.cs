using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ParticleWaitTest : MonoBehaviour {

    public string particlesPoolName;
    public ParticleSystem particleSystemPrefab;
    public float spawnInterval = 0.25f;

    IEnumerator Start()
    {
        SpawnPool particlesPool = PoolManager.Pools[particlesPoolName];
        // No Spawn() Optimizations for this spawn
        ParticleSystem prefab = particleSystemPrefab;
        // Placement is read once from the prefab, so every spawn appears at the prefab's position
        // and rotation, not this object's.
        Vector3 prefabXform = particleSystemPrefab.transform.position;
        Quaternion prefabRot = particleSystemPrefab.transform.rotation;

        // Spit out particle emitters every spawnInterval seconds
        while(true)
        {
            // Each pass waits spawnInterval, spawns, then waits in 3 second steps until that
            // emitter and its children stop emitting.
            yield return new WaitForSeconds(spawnInterval);
            //Spawn Particle Gameobject
            ParticleSystem emitter = particlesPool.Spawn(prefab, prefabXform, prefabRot);

            //Wait For Emitter To Be Disabled by particle system, usually played time + duration will signal done
            while (emitter.IsAlive(true))
                yield return new WaitForSeconds(3.0f);

            // Along with that, you can despawn and wait for a certain amount of time before issuing the command again(just like lifetimes).
            ParticleSystem inst = particlesPool.Spawn(prefab, prefabXform, prefabRot);
            // The 2 second delay matches the wait below, so the instance is back in the pool
            // before the next Spawn.
            particlesPool.Despawn(inst.transform, 2.0f);
            yield return new WaitForSeconds(2.0f);
            particlesPool.Spawn(prefab, prefabXform, prefabRot);
        }

    }

}
