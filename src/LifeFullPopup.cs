/*
 * Popup that closes itself on any click on it.
 */
using FluxCore;
using UnityEngine.EventSystems;

public class LifeFullPopup : BasePopup, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        PopupManager.Hide<LifeFullPopup>();
    }
}
