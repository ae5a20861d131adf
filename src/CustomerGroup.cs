/*
 * Serializable group of character ids that spawn together. BusyCharacterCount is not serialized
 * and counts spawned members that have not yet been destroyed. The group is available only while
 * that count is zero. Spawn and destroy events for ids outside Customers are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CustomerGroup {

    public int Id;
    public string Name;

    public List<int> Customers;

    [System.NonSerialized]
    public int BusyCharacterCount;

    public bool IsAvailable() {

        return (BusyCharacterCount == 0);

    }

    public void OnCustomerSpawned(int characterId) {

        if (Customers.Contains(characterId)) {

            BusyCharacterCount += 1;

        }

    }

    public void OnCustomerDestroyed(int characterId) {

        if (Customers.Contains(characterId)) {

            BusyCharacterCount -= 1;

        }

    }
}
