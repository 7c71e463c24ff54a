/*
 * Shows the second bundle offer on selected starts while it is unbought, using start counters
 * shared with the other bundle popups. Start chooses a show when the forced-show flag is 1, the
 * count is 0 or the count is a multiple of showFrequency. SetItem reads the store price, opens the
 * panel if one is returned and then stops polling. Bought spawns particles and closes the panel
 * after 1 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bundle02Popup_CS : PopupPanel_CS {

    public const string BUNDLE_POPUP_STARTS = "BundlePopupStarts";
    /// <summary>
    /// This flag is 1 from the show decision until the panel opens; if it is still 1, the next
    /// start resets the count to 0.
    /// </summary>
    const string BUNDLE_POPUP_MUST_SHOW = "BundlePopupToShow";
    const string bundle02ID = "it.prinetia.everwings.in_app_bundle02";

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

        if (!InAppManager_CS.Instance.PurchasedManager.IsBundle02Bought)
        {
            starts = MyPlayerPrefs_CS.GetInt(BUNDLE_POPUP_STARTS);

            if (MyPlayerPrefs_CS.GetInt(BUNDLE_POPUP_MUST_SHOW) == 1)
                starts = 0;

            // For example, with showFrequency 4 a stored count of 8 shows the offer and 9 does
            // not. Once the count is above 0, showFrequency must be nonzero.
            if (starts <= 0 || starts % showFrequency == 0)
            {
                canShow = true;
                MyPlayerPrefs_CS.SetInt(BUNDLE_POPUP_MUST_SHOW, 1);
            }
            else
            {
                canShow = false;
            }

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
        // Rechecking the purchase on each poll keeps a bought bundle hidden. The early return
        // skips CancelInvoke, so polling goes on while canShow is false.
        if (InAppManager_CS.Instance.PurchasedManager.IsBundle02Bought || !canShow)
            return;

        string price = InAppManager_CS.Instance.GetPrice(bundle02ID);
        // With an empty price, the label gets a placeholder and the panel stays closed.
        if (price == string.Empty)
            priceText.text = "???";
        else
        {
            priceText.text = price;

            if (canShow)
                ShowPanel(null);
        }

		// Polling stops after one pass past the guard. If the price was missing, the flag stays 1,
		// which forces a show on the next start.
		CancelInvoke ("SetItem");
    }

    public override void ShowPanel(OnOpenPanel func)
    {
        base.ShowPanel(() =>
        {
            canShow = false;
            // Clearing the flag on open marks this start's show as done.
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
        InAppManager_CS.Instance.BuyProductID(bundle02ID);
    }

    public void Bought()
    {
        CancelInvoke("SetItem");
        Instantiate(particleEffect, priceText.transform.position, Quaternion.identity);
        Invoke("ClosePanel", 1);
    }
}
