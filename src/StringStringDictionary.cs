using System;
using System.Collections.Generic;

/// <summary>
/// A serializable string to string map (a cutscene command's parameters).
/// </summary>
[Serializable]
public class StringStringDictionary : Dictionary<string, string>
{
}
