/*
 * Keeps one in-app purchase object alive across scenes. It registers with Unity Purchasing through
 * IStoreListener, publishes the store product identifiers as static members, and converts a
 * coin-pack index into a coin amount. Instance and PurchasedManager stay null until Awake runs.
 * The surviving instance also initializes the PurchasedManager_CS on the same GameObject, so that
 * component must be present there.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

    // Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
    public class InAppManager_CS : MonoBehaviour, IStoreListener {

        private static IStoreController m_StoreController;          // The Unity Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
        public static string kProductID_coins_2 = "it.prinetia.everwings.coin_tier2";
        public static string kProductID_coins_10 = "it.prinetia.everwings.coin_tier10";
        public static string kProductID_coins_45 = "it.prinetia.everwings.coin_tier45";

        public static string kProductID_griffon = "it.prinetia.everwings.in_app_griffon";

        public static string kProductID_magnet = "it.prinetia.everwings.in_app_magnet";
        public static string kProductID_shield = "it.prinetia.everwings.in_app_shield";
        public static string kProductID_double = "it.prinetia.everwings.in_app_double";

        public static string kProductID_bundle01 = "it.prinetia.everwings.in_app_bundle01";
        public static string kProductID_bundle02 = "it.prinetia.everwings.in_app_bundle02";

        /// <summary>
        /// Unlike the static identifiers above, these const values are fixed at compile time and
        /// copied into any code that references them.
        /// </summary>
        public const string kProductID_bundle03 = "it.prinetia.everwings.in_app_bundle03";
        public const string kProductID_bundle04 = "it.prinetia.everwings.in_app_bundle04";

        public static string kProductID_refillMana = "it.prinetia.everwings.in_app_mana_refill";

        /// <summary>
        /// readonly stops the array from being replaced, but its three entries can still be
        /// overwritten at runtime.
        /// </summary>
        public static readonly string[] kProductID_ExtraMana = {"it.prinetia.everwings.in_app_extra_mana0",
                "it.prinetia.everwings.in_app_extra_mana1","it.prinetia.everwings.in_app_extra_mana2"};

        public const string kProductID_ChestSlot = "it.prinetia.everwings.in_app_chest_slot_";

        public Action OnStoreInitialized;

        private int selectedElement;
        public static InAppManager_CS instance;
        private PurchasedManager_CS _purchasedManager;
        private int coins_Tier2     =   100000;
        private int coins_Tier10    =  1000000;
        private int coins_Tier45    = 10000000;

        #region Default

        public static InAppManager_CS Instance { get { return instance; } }
        public PurchasedManager_CS PurchasedManager { get { return _purchasedManager; } }

        void Awake()
        {
            // The first instance to wake becomes the singleton and is kept across scene loads. Any
            // later copy destroys its whole GameObject and returns before reaching
            // PurchasedManager_CS, so only the first copy initializes it.
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(this);
            }
            else
            {
                Destroy(gameObject);
                return;
            }

            // GetComponent returns null when no PurchasedManager_CS sits on this GameObject, and
            // the Init call below would then throw.
            _purchasedManager = GetComponent<PurchasedManager_CS>();
            _purchasedManager.Init();
        }

        // Use this for initialization
        void Start() {

        }

        #endregion // Default

        #region Store Manager
        public void InitializePurchasing() {
        }

        public bool IsInitialized() {
            return false;
        }

        public string GetPrice(string productIdRec)
        {
            return "";
        }

        public void BuyProductID(string productId) {
        }

        public void RestorePurchases() {
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        }

        public void OnInitializeFailed(InitializationFailureReason error) {
            // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
            
        }

        /// <summary>
        /// Returning Complete tells Unity Purchasing that no further confirmation is pending for
        /// this purchase, so it is not delivered again as unfinished.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        }
        #endregion //Store Manager

        #region CustomMethods

        /// <summary>
        /// Maps a coin-pack index to coins: 0 gives 100000, 1 gives 1000000 and 2 gives 10000000.
        /// Any other index, including a negative one, gives 0 instead of throwing.
        /// </summary>
        public int coinsForIndex(int idx) {
            switch(idx) {
                case 0: return coins_Tier2;
                case 1: return coins_Tier10;
                case 2: return coins_Tier45;
                default: return 0;
            }
        }
        #endregion // CustomMethods
    }
