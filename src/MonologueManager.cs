/*
 * Loads the monologue collection from the "Monologues" path during initialization. It marks itself
 * ready only after every pending asset load has finished, and after that it serves monologues by
 * name.
 */
using com.calnero.managers;
using UnityEngine;

public class MonologueManager : BaseManager<MonologueManager>
{
    private const string CollectionPath = "Monologues";

    private MonologueCollection _monologues;

    protected override System.Collections.IEnumerator InitializeManager()
    {
        ReadCollection<MonologueCollection>(CollectionPath,
            collection => { _monologues = collection; });

        // The read callback may run later, so waiting here makes sure _monologues is set before
        // the manager reports ready.
        yield return new WaitWhile(IsWaitingAnyAsset);
        SetManagerReady();
    }

    public Monologue GetMonologueByName(string name)
    {
        // Unknown names are logged and return null, so callers have to check the result.
        if (_monologues.MonologuesDictionary.ContainsKey(name))
        {
            return _monologues.MonologuesDictionary[name];
        }

        Debug.LogError(name + " missing in Monologues.");
        return null;
    }

    /* -- EVENT METHODS -- */

    public override void AddDelegate(ISubscriber subscriber)
    {
    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {
    }
}
