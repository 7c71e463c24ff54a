/*
 * Buys the next extra mana product, chosen by how many are already unlocked, then closes the
 * enclosing popup; at 3 unlocked it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ExtraManaButton_CS : MonoBehaviour
{
    InAppManager_CS InAppManager { get { return InAppManager_CS.Instance; } }    

    void Awake()
	{		       
    }

    public void OnButtonClick()
	{
        if (InAppManager.PurchasedManager.UnlockedExtraMana == 3) return;

        InAppManager.BuyProductID(InAppManager_CS.kProductID_ExtraMana[InAppManager.PurchasedManager.UnlockedExtraMana]);
        GetComponentInParent<PopupPanel_CS>().ClosePanel();
    }    
}
