using System;
using System.Linq;
using UnityEngine.UI;

namespace Match3
{
    /// <summary>
    /// The debug panel's choice of what a tap on the board does.
    /// </summary>
    public class ActionSelectionPopup : BasePopup
    {
        public Dropdown modeDropdown;

        public void Init()
        {
            modeDropdown.options = Enum.GetNames(typeof(DebugActionMode)).Select(n => new Dropdown.OptionData(n)).ToList();
            modeDropdown.value = (int) DebugManager.Instance.actionMode;
            modeDropdown.onValueChanged.AddListener(value =>
            {
                DebugManager.Instance.actionMode = (DebugActionMode) value;
                PopupManager.Hide(this);
            });
        }
    }
}
