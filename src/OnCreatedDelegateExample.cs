using UnityEngine;
using PathologicalGames;

/// <summary>
/// Delegates can be useful in many situations. Sometimes you need to run code after
/// a pool is initialized and the OnSpawnedDelegateExample is not a good idea because it
/// applies to every instance. In this case, we just write a method and add it to the list
/// using PathologicalGames.PoolManager.Pools.AddOnCreatedDelegate. Unity doesn't let us
/// use a UnityAction sufficiently because we need to return a PathologicalGames.SpawnPool
/// object.
/// </summary>
public class OnCreatedDelegateExample : MonoBehaviour {
	/// <summary>
	/// RunMe is registered only for the pool named "Audio" and receives that SpawnPool once, when
	/// the pool is created.
	/// </summary>
	void Awake()
	{
		PoolManager.Pools.AddOnCreatedDelegate("Audio", RunMe);
	}

	public void RunMe(SpawnPool pool)
	{
		Debug.Log("Delegate ran for pool " + pool.poolName);
	}
}
