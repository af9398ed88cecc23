using System.Collections.Generic;
using UnityEngine;

// Hands out copies of its prefabs by prefab name and takes them back inactive under itself.
public class ObjectPool : MonoBehaviour {
	public static ObjectPool instance;

	public GameObject[] objectPrefabs = new GameObject[0];
	// Copies made ahead for each prefab; prefabs past its end get defaultBufferAmount.
	public int[] amountToBuffer = new int[0];
	public int defaultBufferAmount = 3;

	private List<GameObject>[] pooledObjects;

	void Awake() {
		instance = this;
		pooledObjects = new List<GameObject>[objectPrefabs.Length];
		for (int i = 0; i < objectPrefabs.Length; i++) {
			pooledObjects[i] = new List<GameObject>();
			int amount = i < amountToBuffer.Length ? amountToBuffer[i] : defaultBufferAmount;
			for (int n = 0; n < amount; n++) {
				PoolObject(NewObject(i));
			}
		}
	}

	private GameObject NewObject(int index) {
		GameObject obj = (GameObject)Instantiate(objectPrefabs[index]);
		obj.name = objectPrefabs[index].name;
		return obj;
	}

	// A pooled copy, else a new one unless onlyPooled; null when the name is unknown.
	public GameObject GetObjectForType(string objectType, bool onlyPooled) {
		for (int i = 0; i < objectPrefabs.Length; i++) {
			if (objectPrefabs[i].name != objectType) {
				continue;
			}
			List<GameObject> pooled = pooledObjects[i];
			if (pooled.Count > 0) {
				GameObject obj = pooled[pooled.Count - 1];
				pooled.RemoveAt(pooled.Count - 1);
				obj.transform.parent = null;
				obj.SetActive(true);
				return obj;
			}
			return onlyPooled ? null : NewObject(i);
		}
		return null;
	}

	public void PoolObject(GameObject obj) {
		for (int i = 0; i < objectPrefabs.Length; i++) {
			if (objectPrefabs[i].name == obj.name) {
				obj.SetActive(false);
				obj.transform.parent = transform;
				pooledObjects[i].Add(obj);
				return;
			}
		}
	}
}
