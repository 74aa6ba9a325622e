/*
 * Lazily created singleton that hands out clones of a prefab, grouped by the prefab's instance ID,
 * and takes them back by deactivating them. The first read of Instance builds a GameObject and
 * calls Awake directly so that instance is set before the getter returns. isAwake makes Awake's
 * body run once per component however many times it is called. A duplicate pool destroys its own
 * GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour
{
	private static ObjectPool instance;
	public static ObjectPool Instance
	{
		get
		{
			if( instance == null )
			{
				GameObject go = new GameObject( "ObjectPool" );
				go.AddComponent<ObjectPool>().Awake();
			}

			return instance;
		}
	}
    
	private bool isAwake = false;
	private Dictionary<int, List<GameObject>> pooledGameObjects = new Dictionary<int, List<GameObject>>();
	private Dictionary<int, GameObject> copyObjects = new Dictionary<int, GameObject>();

	void Awake()
	{
		if( isAwake )
		{
			return;
		}

		isAwake = true;

		if( instance == null )
		{
			instance = this;
			
			// シーンが切り替わってもオブジェクトを削除しない
			DontDestroyOnLoad( gameObject );
		}
		else
		{
			Destroy( gameObject );
		}
	}

	/// <summary>
	/// ゲームオブジェクトを返す。ない場合は作成する
	/// </summary>
	public GameObject GetGameObject( GameObject prefab, Vector3 position, Quaternion rotation )
	{
		// Pools are keyed on the prefab's instance ID, so different prefab assets never share
		// clones.
		int id = prefab.GetInstanceID();
		if( ! pooledGameObjects.ContainsKey( id ) )
		{
			pooledGameObjects.Add( id, new List<GameObject>() );
		}
        
		List<GameObject> list = pooledGameObjects[ id ];
		GameObject go = null;

		// オブジェクトプールから使用してないものを取り出す
		for( int i = 0; i < list.Count; i++ )
		{
			go = list[ i ];
			if( ! go.activeInHierarchy )
			{
				go.transform.position = position;
				go.transform.rotation = rotation;
				go.SetActive( true );
				return go;
			}
		}

		// オブジェクトプールに無い場合生成する
		if( ! copyObjects.ContainsKey( id ) )
		{
			GameObject copy = (GameObject) Instantiate( prefab );
			copy.SetActive( false );
			copy.transform.parent = transform;
			copyObjects.Add( id, copy );
		}
        
		go = (GameObject) Instantiate( copyObjects[ id ], position, rotation );
		go.SetActive(true);
		go.transform.parent = transform;
		list.Add( go );
		return go;
	}

	/// <summary>
	/// ゲームオブジェクトを非表示にする
	/// </summary>
	public void Release(GameObject go)
	{
		// Released objects are parented under the persistent pool, so they outlive scene loads. An
		// object that this pool did not hand out is hidden and parented here, but it is never
		// reused, because only the per-prefab lists are searched.
		if( go.transform.parent != transform )
		{
			go.transform.parent = transform;
		}
		go.SetActive( false );
	}
}
