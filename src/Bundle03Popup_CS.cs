/*
 * Shows the third bundle offer on chosen starts until it is bought. It raises OnBundleShow once
 * the panel has opened. Start reads the shared start counter, forces a show when the previous one
 * never opened, and otherwise shows on count 0 or multiples of showFrequency. SetItem makes one
 * priced attempt and then cancels its own polling. Bought plays the purchase sound, spawns
 * particles and closes the panel after a second.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bundle03Popup_CS : PopupPanel_CS {

	/// <summary>
	/// Invoked from the open callback after the flag is cleared; it may be null.
	/// </summary>
	public System.Action OnBundleShow;

    public const string BUNDLE_POPUP_STARTS = "BundlePopupStarts";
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

		if (!InAppManager_CS.Instance.PurchasedManager.IsBundle03Bought)
		{
			starts = MyPlayerPrefs_CS.GetInt(BUNDLE_POPUP_STARTS);

			// A stored flag of 1 means an earlier show never opened, so the count restarts at 0
			// and the offer is shown.
			if (MyPlayerPrefs_CS.GetInt(BUNDLE_POPUP_MUST_SHOW) == 1)
				starts = 0;

			// With showFrequency 5, stored counts 0, 5 and 10 show the offer. showFrequency must
			// be nonzero once the count is above 0.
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

			// The first SetItem runs 1 s after Start, and repeats are 2 s apart.
			InvokeRepeating("SetItem", 1, 2);
		}
		else if (MyPlayerPrefs_CS.HasKey(BUNDLE_POPUP_MUST_SHOW))
		{
			MyPlayerPrefs_CS.DeleteKey(BUNDLE_POPUP_MUST_SHOW);
		}
    }
    public void SetItem()
    {
        // While canShow is false, each call returns here without cancelling the repeat.
        if (InAppManager_CS.Instance.PurchasedManager.IsBundle03Bought || !canShow)
            return;

        string price = InAppManager_CS.Instance.GetPrice("it.prinetia.everwings.in_app_bundle03");
        if (price == string.Empty)
            priceText.text = "???";
        else
        {
            priceText.text = price;

            if (canShow)
                ShowPanel(null);
        }

		// The repeat is cancelled after the first pass with canShow set, even if the price was
		// missing and "???" was shown.
		CancelInvoke ("SetItem");
    }

    public override void ShowPanel(OnOpenPanel func)
    {
        base.ShowPanel(() =>
        {
            // Clearing both the flag and canShow stops further opens this start and the forced
            // show on the next one.
            canShow = false;
            MyPlayerPrefs_CS.SetInt(BUNDLE_POPUP_MUST_SHOW, 0);

			if(OnBundleShow != null)
				OnBundleShow();
        });
    }

    public override void ClosePanel(OnClosePanel func)
    {
        canShow = false;
        base.ClosePanel(func);
    }

    public void OnButtonClick()
    {
        InAppManager_CS.Instance.BuyProductID("it.prinetia.everwings.in_app_bundle03");
    }

    public void Bought()
    {
        SFXManagerVeltenor_CS.Instance.PurchaseSound();
        CancelInvoke("SetItem");
        Instantiate(particleEffect, priceText.transform.position, Quaternion.identity);
        Invoke("ClosePanel", 1);
    }
}
