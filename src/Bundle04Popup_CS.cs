/*
 * Shows the fourth bundle offer on chosen starts until it is bought. It uses the shared start
 * counter and a flag that carries an unopened show into the next start. Start makes the show
 * decision and bumps the counter. SetItem, starting 1 s later, fills in the price and opens the
 * panel if a price exists, then stops polling. Bought plays a purchase sound, spawns particles and
 * closes the panel after 1 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bundle04Popup_CS : PopupPanel_CS {

    public const string BUNDLE_POPUP_STARTS = "BundlePopupStarts";
    /// <summary>
    /// This key is shared with the other bundle popups. It is 1 while a decided show has not
    /// opened, and 0 after the panel opens.
    /// </summary>
    const string BUNDLE_POPUP_MUST_SHOW = "BundlePopupToShow";

    public int showFrequency;
    public GameObject particleEffect;
    public int buyType = 0;

    int starts;
    public Text priceText;

    bool canShow;
   

    protected override void Awake()
    {
        Destroy(gameObject);
        _isAutoOpen = true;
        base.Awake();
    }

    // Use this for initialization
    void Start () {

        if (!InAppManager_CS.Instance.PurchasedManager.IsBundle04Bought)
        {
            starts = MyPlayerPrefs_CS.GetInt(BUNDLE_POPUP_STARTS);

            if (MyPlayerPrefs_CS.GetInt(BUNDLE_POPUP_MUST_SHOW) == 1)
                starts = 0;

            // Example with showFrequency 2: stored counts 0, 2 and 4 show, while 1 and 3 do not. A
            // showFrequency of 0 throws here when the count is above 0.
            if (starts <= 0 || starts % showFrequency == 0)
            {
                canShow = true;
                MyPlayerPrefs_CS.SetInt(BUNDLE_POPUP_MUST_SHOW, 1);
            }
            else
            {
                canShow = false;
            }

            // The count is saved on every start while the bundle is unbought, including starts
            // that showed the offer.
            starts++;
            MyPlayerPrefs_CS.SetInt(BUNDLE_POPUP_STARTS, starts);

            InvokeRepeating("SetItem", 1, 2);
        }
        else if (MyPlayerPrefs_CS.HasKey(BUNDLE_POPUP_MUST_SHOW))
        {
            MyPlayerPrefs_CS.DeleteKey(BUNDLE_POPUP_MUST_SHOW);
        }
    }
    public void SetItem()
    {
        // A bought bundle or a spent show returns early, and polling continues at no cost.
        if (InAppManager_CS.Instance.PurchasedManager.IsBundle04Bought || !canShow)
            return;

        string price = InAppManager_CS.Instance.GetPrice("it.prinetia.everwings.in_app_bundle04");
        // A missing price shows "???" and leaves the panel closed, while the flag stays 1 for the
        // next start.
        if (price == string.Empty)
            priceText.text = "???";
        else
        {
            priceText.text = price;

            if (canShow)
                ShowPanel(null);
        }

        // Only one priced attempt is made for each start.
        CancelInvoke("SetItem");
    }

    public override void ShowPanel(OnOpenPanel func)
    {
        base.ShowPanel(() =>
        {
            canShow = false;
            MyPlayerPrefs_CS.SetInt(BUNDLE_POPUP_MUST_SHOW, 0);
        });
    }

    public override void ClosePanel(OnClosePanel func)
    {
        canShow = false;
        base.ClosePanel(func);
    }

    public void OnButtonClick()
    {
        InAppManager_CS.Instance.BuyProductID("it.prinetia.everwings.in_app_bundle04");
    }

    public void Bought()
    {
        SFXManagerVeltenor_CS.Instance.PurchaseSound();
        CancelInvoke("SetItem");
        Instantiate(particleEffect, priceText.transform.position, Quaternion.identity);
        Invoke("ClosePanel", 1);
    }
}
