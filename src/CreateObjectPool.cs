/*
 * Spawns pooled copies of the configured prefabs in turn, one every 0.1 seconds and 100 units
 * below the origin, until each prefab reaches its max. Release stops that coroutine and returns
 * every spawned object to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CreateObjectPool : MonoBehaviour {

    [SerializeField]
    private Objects[] objects;
    private List<GameObject> gameObjects = new List<GameObject>();

    // Use this for initialization
	void Start () {
        StartCoroutine(Create());
	}

    IEnumerator Create() {
        if(objects.Length <= 0) {
            yield break;
        }

        int index = 0;
        int[] counts = new int[objects.Length];

        while(true) {
            GameObject go = ObjectPool.Instance.GetGameObject(objects[index].prefab, Vector3.up * -100f, Quaternion.identity);
            gameObjects.Add(go);
            counts[index]++;

            int cnt = 0;

            // Moves to the next prefab still below its max, wrapping around; if every prefab has
            // been checked without finding one, spawning ends. For example, maxes 2 and 1 give A,
            // B, A, then stop.
            while(true) {
                index++;
                index %= objects.Length;
                cnt++;
                if(cnt > objects.Length) {
                    yield break;
                }
                if(counts[index] < objects[index].max) {
                    break;
                }
            }
        yield return new WaitForSeconds(0.1f);
        }
				
	}

    public void Release() {
        StopAllCoroutines();
        foreach(GameObject go in gameObjects) {
            ObjectPool.Instance.Release(go);
        }
    }

    [System.Serializable]
    class Objects {
        public GameObject prefab;
        public int max;
        public Objects(GameObject prefab, int max) {
            this.prefab = prefab;
            this.max = max;
        }
    }
}
