using System;
using System.Collections.Generic;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// The player data that differs on this device and in the cloud, and where to tell the choice
    /// (true keeps this device's).
    /// </summary>
    public class LoadDataSelectionPopupData
    {
        public string PopupName;
        public Dictionary<string, SerializableData> LocalData;
        public Dictionary<string, SerializableData> CloudData;
        public Action<bool> Callback;

        public LoadDataSelectionPopupData(string popupName, Dictionary<string, SerializableData> localData, Dictionary<string, SerializableData> cloudData, Action<bool> callback)
        {
            PopupName = popupName;
            LocalData = localData;
            CloudData = cloudData;
            Callback = callback;
        }
    }
}
