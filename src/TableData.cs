using System;
using System.Collections.Generic;

/// <summary>
/// A table item and the chair items around it.
/// </summary>
[Serializable]
public class TableData
{
    public int TableItemId;
    public List<int> ChairItemIds = new List<int>();
}
