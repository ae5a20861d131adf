using System.Collections.Generic;

/// <summary>
/// Locks held by key; open while no key holds a lock. Each AddLock needs its own RemoveLock.
/// </summary>
public class KeyCounter
{
    private readonly List<string> _locks = new List<string>();

    public void AddLock(string key)
    {
        _locks.Add(key);
    }

    public void RemoveLock(string key)
    {
        _locks.Remove(key);
    }

    public bool IsOpen()
    {
        return _locks.Count == 0;
    }
}
