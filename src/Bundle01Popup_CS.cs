/*
 * Decides once per start, with persisted counters, whether the bundle offer should appear, while
 * the bundle is unbought. Start makes that decision and begins polling SetItem. SetItem writes the
 * store price or "???" and opens the panel once a price arrives. Opening the panel clears the show
 * request. Bought cancels polling, spawns particles and closes the panel a second later.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bundle01Popup_CS : PopupPanel_CS {

    /// <summary>
    /// The same key string is used by all four bundle popups, so they share one start counter.
    /// </summary>
    public const string BUNDLE_POPUP_STARTS = "BundlePopupStarts";
    /// <summary>
    /// Set to 1 when a show is decided and 0 once the panel opens. A show that never opened
    /// therefore forces the counter to 0 on the next start.
    /// </summary>
    const string BUNDLE_POPUP_MUST_SHOW = "BundlePopupToShow";
    const string bundle01ID = "it.prinetia.everwings.in_app_bundle01";

    public int showFrequency;
    public GameObject particleEffect;
    public int buyType = 0;

    int starts;
    public Text priceText;

    bool canShow;
    bool _isBought;

    protected override void Awake()
    {
        Destroy(gameObject);

        _isAutoOpen = true;
        base.Awake();
    }

    // Use this for initialization
    void Start () {
        
        if (!InAppManager_CS.Instance.PurchasedManager.IsBundle01Bought)
        {
            starts = MyPlayerPrefs_CS.GetInt(BUNDLE_POPUP_STARTS);

            if (MyPlayerPrefs_CS.GetInt(BUNDLE_POPUP_MUST_SHOW) == 1)
                starts = 0;

            // With showFrequency 3, stored counts 0, 3 and 6 show the offer, while 1, 2, 4 and 5
            // do not. Once the count is above 0, a showFrequency of 0 throws on %.
            if (starts <= 0 || starts % showFrequency == 0)
            {
                canShow = true;
                MyPlayerPrefs_CS.SetInt(BUNDLE_POPUP_MUST_SHOW, 1);
            }
            else
            {
                canShow = false;
            }

            // The counter grows on every start while the bundle is unbought, whether or not the
            // offer showed.
            starts++;
            MyPlayerPrefs_CS.SetInt(BUNDLE_POPUP_STARTS, starts);

            // SetItem first runs after 1 s and then repeats every 2 s. Once canShow is false, each
            // call returns at the guard.
            InvokeRepeating("SetItem", 1, 2);
        }
        else if (MyPlayerPrefs_CS.HasKey(BUNDLE_POPUP_MUST_SHOW))
        {
            MyPlayerPrefs_CS.DeleteKey(BUNDLE_POPUP_MUST_SHOW);
        }

    }
    public void SetItem()
    {
        if (_isBought || !canShow)
            return;

        string price = InAppManager_CS.Instance.GetPrice(bundle01ID);
        // An empty price shows a placeholder and waits for a later poll.
        if (price == string.Empty)
            priceText.text = "???";
        else
        {
            priceText.text = price;

            if (canShow)
                ShowPanel(null);
        }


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
        InAppManager_CS.Instance.BuyProductID(bundle01ID);
    }

    public void Bought()
    {
        CancelInvoke("SetItem");
        Instantiate(particleEffect, priceText.transform.position, Quaternion.identity);
        Invoke("ClosePanel", 1);
    }
}
