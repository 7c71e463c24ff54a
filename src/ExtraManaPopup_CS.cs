/*
 * Popup that shows the price of the first extra mana product, reading it on wake and again when
 * the store finishes initializing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExtraManaPopup_CS : PopupPanel_CS
{
    [SerializeField] Text _price;

    protected override void Awake()
    {
        Destroy(gameObject);
        base.Awake();

       _price.text = InAppManager_CS.Instance.GetPrice(InAppManager_CS.kProductID_ExtraMana[0]);
        // Prices read before the store is ready are refreshed through this event.
        InAppManager_CS.Instance.OnStoreInitialized += SetPrice;
    }

    void SetPrice()
    {
        _price.text = InAppManager_CS.Instance.GetPrice(InAppManager_CS.kProductID_ExtraMana[0]);
    }

    void OnDestroy()
    {
        InAppManager_CS.Instance.OnStoreInitialized -= SetPrice;
    }
}
