using UnityEngine;
using System.Collections;
using PathologicalGames;

/// <summary>
/// AudioSources that do not play Oneshots, FX or Bump sounds should be spawned (and Destroyed)
/// by a script placed along with it.
/// See the ReallySimple*Spawner's for examples.
/// </summary>
public class ReallySimpleAudioSpawner : MonoBehaviour {
	public AudioSource prefab;
	private SpawnPool pool;

	public float spawnInterval = 2.0f;

	private void Start () {
		// Needs a SpawnPool on this same GameObject; otherwise pool stays null.
		pool = GetComponent<SpawnPool>();
		StartCoroutine(Spawner());
	}

	private IEnumerator Spawner () {
		while(true) {
			AudioSource inst = pool.Spawn(prefab, transform.position, transform.rotation);
			// A pitch from 0.7 to 1.4 makes each spawned sound differ.
			inst.pitch = Random.Range(0.7f, 1.4f);
			yield return new WaitForSeconds(spawnInterval);
		}
	}
}
