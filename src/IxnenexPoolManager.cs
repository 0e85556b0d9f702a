/*This script allows pooling of objects.*/
using UnityEngine;
using System.Collections.Generic;

public class IxnenexPoolManager : SingletonTemplate<IxnenexPoolManager> //Pool manager is a singleton
{
	bool turnedOn = true;
	
	/// <summary>
	/// Prefab instance id to the queue of idle copies made from that prefab.
	/// </summary>
	Dictionary<int, Queue<GameObject>> pooledObjects = new Dictionary<int, Queue<GameObject>>(); //Key is the id of the prefab, queue of pooled items
	/// <summary>
	/// Live copy instance id to its prefab id, so Return knows which queue takes it back.
	/// </summary>
	Dictionary<int, int> retrievedObjectKeys = new Dictionary<int, int>(); //Key is the id of the retrieved item instance, value is the key in the pooledObjects table related to this item

	public static IxnenexPoolManager activePool //Alias for the instance
	{
		get
		{
			return IxnenexPoolManager.instance;
		}
	}
	/*Method for creating new instances of given class*/
	public static T Create<T>(T prefab, Vector3 position, Quaternion rotation) where T: MonoBehaviour
	{
		if (prefab.gameObject != null)
		{
			GameObject obj = Create(prefab.gameObject, position, rotation);
			return obj.GetComponent<T>();
		}
		return null;
	}

	public static void TurnOff(){
		activePool.turnedOn = false;
	}

	/*Method for creating new instance of a gameObject by giving a prefab to pool manager*/
	public static GameObject Create(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		// Once turned off, Create gives null, so every caller has to cope with a missing object.
		if (!activePool.turnedOn)
			return null;
		
		int prefabId = prefab.GetInstanceID();
		GameObject instance = null;
		
		if (activePool.pooledObjects.ContainsKey(prefabId)) //If the pool has this prefab as key (parent)
		{
			Queue<GameObject> children = activePool.pooledObjects[prefabId];
			if (children.Count > 0) //If there are instances available, get from queue
			{
				instance = children.Dequeue();
				instance.SetActive(true);
			}
			else //If queue is empty, create new instance from original prefab
			{
				// New copies sit under the pool object until callers reparent them.
				instance = GameObject.Instantiate(prefab, activePool.transform);
			}
		}
		else //If no instances of this type of object are pooled, create new instance and pool entry
		{
			// The first request for a prefab makes its empty queue, which Return needs to exist.
			activePool.pooledObjects.Add(prefabId, new Queue<GameObject>());
			
			instance = GameObject.Instantiate(prefab, activePool.transform);
		}
		
		// Add throws if this copy is already marked as handed out.
		activePool.retrievedObjectKeys.Add(instance.GetInstanceID(), prefabId); //Add new pool entry for this instance to retrieved objects
		
		instance.transform.position = position;
		instance.transform.rotation = rotation;
		return instance;
	}
	
	public static bool Return(GameObject obj) //Return an object
	{
		// Objects not made by the pool, or returned twice, are left as they are and give false.
		if (activePool == null) {
			return false;
		}else if(!activePool.turnedOn){
			return false;
		}
		
		int instanceId = obj.GetInstanceID();
		
		if (activePool.retrievedObjectKeys.ContainsKey(instanceId)) //If this object is retrieved
		{
			int prefabId = activePool.retrievedObjectKeys[instanceId]; //Get the original prefab id
			
			activePool.retrievedObjectKeys.Remove(instanceId); //Remove the object from retrieved dictionary
			activePool.pooledObjects[prefabId].Enqueue(obj); //Add the object to the queue of the pool with right key (prefab id)
			
			obj.SetActive(false); //Disable the object
			
			return true; //Object return succesful
		}
		
		return false;
	}
	
	static void Clear() //Clear pooled objects
	{
		// Only the queues are cleared; the idle copies stay in the scene.
		foreach(KeyValuePair<int, Queue<GameObject>> child in activePool.pooledObjects)
		{
			child.Value.Clear();
			
		}
		
		activePool.pooledObjects.Clear();
	}
}
