/*
 * Runs the pooling example's pools scene for a set time, then checks either how often a message
 * appears in the log that GameTest captures or how many objects sit under a named pool. RunPools
 * clears the engine, builds the scene, advances frames and returns the pool's child transforms
 * whose names start with the prefab name.
 */
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

/// <summary>One test a pooling sample, in the example's pools scene.</summary>
public class PoolTests : GameTest
{
    static Transform[] RunPools(float seconds, string pool, string prefab)
    {
        // Clearing first keeps objects left by an earlier test from being built into or counted in
        // this scene.
        Engine.Clear();
        Scenes.BuildPools();
        Host.Frames(seconds);
        return PoolManager.Pools[pool].transform.Cast<Transform>().Where(t => t.name.StartsWith(prefab)).ToArray();
    }

    [Fact]
    public void CreatedDelegateRunsOnceWithTheAudioPool()
    {
        RunPools(5, "Audio", "Sound");
        Assert.Equal(1, Logged("Delegate ran for pool Audio"));
    }

    [Fact]
    public void SpawnedExampleLogsEachSpawnAndDespawn()
    {
        RunPools(3, "Particles", "Smoke");
        Assert.Equal(1, Logged("OnSpawned running for 'Smoke"));
        Assert.Equal(1, Logged("OnDespawned unning for 'Smoke"));
    }

    [Fact]
    public void AudioSpawnerSpawnsEveryIntervalWithAPitchInRange()
    {
        // After 4.1 seconds three Sound objects are expected. The two pitches differ under the
        // fixed random seed of 7 that GameTest sets.
        Transform[] sounds = RunPools(4.1f, "Audio", "Sound");
        Assert.Equal(3, sounds.Length);
        Assert.All(sounds, s => Assert.InRange(s.GetComponent<AudioSource>().pitch, 0.7f, 1.4f));
        Assert.NotEqual(sounds[0].GetComponent<AudioSource>().pitch, sounds[1].GetComponent<AudioSource>().pitch);
    }

    [Fact]
    public void ParticleSpawnerReusesFinishedEmitters()
    {
        // After ten seconds only two Sparks objects exist, so later spawns must reuse emitters
        // that have finished.
        Transform[] sparks = RunPools(10, "Particles", "Sparks");
        Assert.Equal(2, sparks.Length);
    }

    [Fact]
    public void ParticleWaitTestWaitsForTheEmitterThenDespawnsOneAfterTwoSeconds()
    {
        // At 5.1 seconds there have been two spawns and one Smoke object is still active. Another
        // 0.3 seconds brings a third spawn and a second despawn.
        Transform smoke = RunPools(5.1f, "Particles", "Smoke").Single();
        Assert.Equal(2, Logged("OnSpawned running"));
        Assert.True(smoke.gameObject.activeSelf);
        Host.Frames(0.3f);
        Assert.Equal(3, Logged("OnSpawned running"));
        Assert.Equal(2, Logged("OnDespawned unning"));
    }
}
