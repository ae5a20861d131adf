// Stand-in for the TrashMan object pool: recycle bins of inactive copies of a prefab, handed out by spawn and taken back by despawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TrashManRecycleBin
{
    public GameObject prefab;
    public int instancesToPreallocate = 5;

    readonly Stack<GameObject> _free = new Stack<GameObject>();
    internal readonly HashSet<GameObject> Spawned = new HashSet<GameObject>();

    /// <summary>Makes the preallocated copies, inactive.</summary>
    public void initialize()
    {
        while (_free.Count < instancesToPreallocate) _free.Push(NewCopy());
    }

    public void clearBin(bool shouldDestroyAllManagedObjects)
    {
        foreach (var go in _free.Concat(shouldDestroyAllManagedObjects ? Spawned : Enumerable.Empty<GameObject>()).ToList())
            if (go != null) Object.Destroy(go);
        _free.Clear();
        if (shouldDestroyAllManagedObjects) Spawned.Clear();
    }

    GameObject NewCopy()
    {
        var go = Object.Instantiate(prefab);
        go.name = prefab.name;
        go.SetActive(false);
        return go;
    }

    internal GameObject Take()
    {
        GameObject go = null;
        while (_free.Count > 0 && go == null) go = _free.Pop();
        // A destroyed copy counts as none (Unity's null), so a new one is made.
        if (go == null) go = NewCopy();
        Spawned.Add(go);
        return go;
    }

    internal void Return(GameObject go)
    {
        Spawned.Remove(go);
        go.SetActive(false);
        _free.Push(go);
    }
}

public static class TrashMan
{
    static readonly List<TrashManRecycleBin> _bins = new List<TrashManRecycleBin>();

    static TrashMan()
    {
        Engine.Resetting += () => _bins.Clear();
    }

    public static void manageRecycleBin(TrashManRecycleBin bin)
    {
        _bins.Add(bin);
        bin.initialize();
    }

    public static TrashManRecycleBin recycleBinForGameObject(GameObject prefab) => _bins.FirstOrDefault(b => b.prefab == prefab);

    public static TrashManRecycleBin recycleBinForGameObjectName(string name) => _bins.FirstOrDefault(b => b.prefab != null && b.prefab.name == name);

    /// <summary>A copy of the prefab from its bin (a bin is made for a prefab seen the first time), placed and active.</summary>
    public static GameObject spawn(GameObject prefab, Vector3 position = default, Quaternion rotation = default)
    {
        var bin = recycleBinForGameObject(prefab);
        if (bin == null) manageRecycleBin(bin = new TrashManRecycleBin { prefab = prefab, instancesToPreallocate = 0 });
        var go = bin.Take();
        go.transform.position = position;
        go.transform.rotation = rotation;
        go.SetActive(true);
        return go;
    }

    /// <summary>Puts a spawned copy back in its bin; anything else is destroyed.</summary>
    public static void despawn(GameObject go)
    {
        var bin = _bins.FirstOrDefault(b => b.Spawned.Contains(go));
        if (bin != null) bin.Return(go);
        else Object.Destroy(go);
    }
}
