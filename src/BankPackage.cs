using UnityEngine;

/// <summary>
/// One purchasable package of the bank popup.
/// </summary>
public class BankPackage : MonoBehaviour
{
}
