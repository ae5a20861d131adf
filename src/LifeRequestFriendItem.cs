/*
 * One selectable friend row in a life-request list. SetData shows the friend's avatar, name and
 * level, and toggling its checkmark raises OnSelect with that friend and the new state.
 */
using System;
using com.calnero.localization.ui;
using FluxCore.Social;
using UnityEngine;
using UnityEngine.UI;

public class LifeRequestFriendItem : MonoBehaviour
{
    public event Action<FriendInfo, bool> OnSelect;
    [SerializeField] protected SocialFriendAvatar Avatar;
    [SerializeField] protected SocialFriendNameLabel FriendNameLabel;
    [SerializeField] protected LocalizedLabelUI FriendLevel;
    [SerializeField] protected Toggle CheckMark;

    private FriendInfo _friendInfo;

    protected void Start()
    {
        CheckMark.onValueChanged.AddListener(OnToggleChanged);
    }

    private void OnToggleChanged(bool isSelected)
    {
        OnSelect?.Invoke(_friendInfo, isSelected);
    }

    public void SetState(bool isSelected)
    {
        // Setting isOn from code also fires onValueChanged when the value changes, so OnSelect is
        // raised for these changes too once Start has added the listener.
        CheckMark.isOn = isSelected;
    }

    public bool IsSelected()
    {
        return CheckMark.isOn;
    }

    public FriendInfo GetFriendInfo()
    {
        return _friendInfo;
    }

    public void SetData(FriendInfo friendInfo)
    {
        _friendInfo = friendInfo;
        FriendNameLabel.SetData(_friendInfo);
        FriendLevel.SetReplacementList("Level", _friendInfo.CommonData.Level.ToString());
        Avatar.SetData(_friendInfo);
    }
}
