using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The pooled copies of one prefab.
/// </summary>
[System.Serializable]
public class GameObjPool
{
    public GameObject prefab;
    public List<GameObject> pool = new List<GameObject>();
}

/// <summary>
/// The scene's pool of T: one pool per prefab, named after the prefab. Inactive objects are free.
/// </summary>
public class GamePool<T> : MonoBehaviour where T : GamePool<T>
{
    public static T Instance;

    public List<GameObject> prefabs = new List<GameObject>();

    public Dictionary<string, GameObjPool> pooldict = new Dictionary<string, GameObjPool>();

    protected virtual void Awake()
    {
        Instance = (T)this;

        pooldict.Clear();
        foreach (GameObject prefab in prefabs)
        {
            GameObjPool objpool = new GameObjPool();
            objpool.prefab = prefab;
            pooldict[prefab.name] = objpool;
        }
    }

    /// <summary>
    /// Activates a free object of that pool, or a new copy of its prefab. Null for an unknown name.
    /// </summary>
    public GameObject GetObj(string name)
    {
        GameObjPool objpool;
        if (!pooldict.TryGetValue(name, out objpool))
            return null;

        foreach (GameObject obj in objpool.pool)
        {
            if (!obj.activeSelf)
            {
                obj.SetActive(true);
                return obj;
            }
        }

        GameObject newobj = (GameObject)Instantiate(objpool.prefab);
        newobj.transform.parent = transform;
        newobj.SetActive(true);
        objpool.pool.Add(newobj);
        return newobj;
    }

    public void DisableAll()
    {
        foreach (GameObjPool objpool in pooldict.Values)
        {
            foreach (GameObject obj in objpool.pool)
            {
                obj.SetActive(false);
            }
        }
    }
}
