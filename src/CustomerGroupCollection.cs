/*
 * Asset holding the customer group list that CustomerGroupManager reads at startup.
 */
using System.Collections.Generic;
using UnityEngine;
using com.calnero.managers;

public class CustomerGroupCollection : ScriptableObject {
    public List<CustomerGroup> CustomerGroups;
}
