/*
 * Loads customer groups from the CustomerGroups collection asset and answers which groups can
 * spawn. The manager is marked ready only when the asset callback runs. Spawn and destroy
 * notifications are forwarded to every group, so each group tracks its own busy members. A group
 * qualifies when none of its members are busy and its size is no larger than the requested count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.calnero.managers;
using System;
using System.Linq;

public class CustomerGroupManager : BaseManager<CustomerGroupManager> {

    private const string CollectionPath = "CustomerGroups";

    private List<CustomerGroup> _customerGroups;
    private List<int> _busyCharacters = new List<int>();

    protected override IEnumerator InitializeManager() {
        ReadCollection<CustomerGroupCollection>(CollectionPath, c => {
            _customerGroups = c.CustomerGroups;
            SetManagerReady();
        });
        yield break;
    }

    /// <summary>
    /// Largest group size up to count among groups with no busy members; DefaultIfEmpty makes this
    /// 0 rather than throwing when none are free.
    /// </summary>
    public int GetMaxAvailableCustomerGroup(int count = int.MaxValue) {
        return GetAvailabeGroupsFor(count)
            .Select(customerGroup => customerGroup.Customers.Count)
            .DefaultIfEmpty()
            .Max();
    }

    private List<CustomerGroup> GetAvailabeGroupsFor(int count) {
        // The count is an upper bound on group size: with count 2, free groups of sizes 1, 2 and 3
        // yield only the first two.
        return _customerGroups.FindAll(customerGroup => (customerGroup.IsAvailable() && !(customerGroup.Customers.Count > count)));
    }

    public CustomerGroup GetAvailabeRandomGroupFor(int count) {
        return GetAvailabeGroupsFor(count).GetRandomElement();
    }

    public void OnCustomerSpawned(int characterId) {
        _busyCharacters.Add(characterId);

        _customerGroups.ForEach(customerGroup => {
            customerGroup.OnCustomerSpawned(characterId);
        });
    }

    public void OnCustomerDestroyed(int characterId) {
        _busyCharacters.Remove(characterId);

        _customerGroups.ForEach(customerGroup => {
            customerGroup.OnCustomerDestroyed(characterId);
        });
    }

    /// <summary>
    /// No subscribers are stored, so adding or removing a delegate has no effect.
    /// </summary>
    public override void AddDelegate(ISubscriber subscriber) {
    }

    public override void RemoveDelegate(ISubscriber subscriber) {
    }
}
