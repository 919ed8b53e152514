/*
 * Runs the jewel shop. Players spend a fixed 100 jewels on one of five boosts, earn jewels by
 * watching ads, and buy jewel packs through InAppManager. Buy buttons, buyList delegates and the
 * selectedStat* switches share the indices 0–4. Jewel purchases go through a second index set over
 * purchaseCost, purchaseJewel and the store products. A single confirmation modal serves both
 * flows: each time it opens, its button's listener is replaced. A boost is applied as soon as the
 * player confirms. A pack is only credited when completePurchase is called after the store
 * purchase.
 */
using I2.Loc;
using SA.Analytics.Google;
using SA.Common.Pattern;
using UnityEngine;
using UnityEngine.UI;

public class ShopContrler : MonoBehaviour {
    [SerializeField] private SaveManager save;
    [SerializeField] private GameManager status;
    [SerializeField] private InAppManager inApp;
    [SerializeField] private AudioManager audioManager;
    [SerializeField] private ResourceView resourceView;
    [SerializeField] private DisasterContrler disasterContrler;

    [SerializeField] private Text jewelText;
    [SerializeField] private Button adsButton;
    [SerializeField] private Text adsText;

    [SerializeField] private GameObject inAppModal;
    [SerializeField] private Button inAppButton;

    [SerializeField] private Button[] purchaseButtons;
    [SerializeField] private Text[] purchasePriceText;

    [SerializeField] private Button[] buyButtons;

    [SerializeField] private GameObject questionModalObject;
    [SerializeField] private Text questionModalText;
    [SerializeField] private Button questionModalButton;

    [SerializeField] private GameObject boughtModal;
    [SerializeField] private Text boughtText;

    [SerializeField] private Text adsjewelText;

    delegate void buy();

    /// <summary>
    /// Five entries, filled in setDelegate. Each index matches a buy button and the cases in
    /// selectedStatText and selectedStatCount.
    /// </summary>
    private buy[] buyList = new buy[5];

    /// <summary>
    /// jewelCost is charged per boost; jewelAdd is granted per watched ad.
    /// </summary>
    private int jewelCost = 100;
    private int jewelAdd = 25;

    /// <summary>
    /// Fallback price labels that setPurchase overwrites with store prices; purchaseJewel is the
    /// amount credited for each pack index.
    /// </summary>
    private string[] purchaseCost = { "1.09 $", "5.49 $", "10.99 $" };
    private int[] purchaseJewel = { 700, 5000, 10000 };

    void OnEnable() {
        checkJewel();
        checkAds();
        setJewelPrice();
    }

    /// <summary>
    /// All buy buttons are enabled or disabled together, depending on whether the balance covers
    /// one purchase at jewelCost.
    /// </summary>
    private void checkJewel() {
        setJewelText();

        bool check = (save.jewel >= jewelCost);
        for (int i = 0; i < buyButtons.Length; i++) buyButtons[i].interactable = check;
    }

    /// <summary>
    /// The button state and label come from whether AdsContrler currently reports that an ad can be
    /// shown.
    /// </summary>
    private void checkAds() {
        if (Singleton<AdsContrler>.Instance.isAble) {
            adsButton.interactable = true;
            adsText.text = ScriptLocalization.Get("Shop/WatchAds1");
        }
        else {
            adsButton.interactable = false;
            adsText.text = ScriptLocalization.Get("Shop/DoneAds");
        }
    }

    private void setJewelText() {
        jewelText.text = save.jewel.ToString();
    }

    /// <summary>
    /// Listeners are added once here, while OnEnable only refreshes state, so reopening the shop
    /// does not stack duplicate handlers.
    /// </summary>
    void Awake() {
        setDelegate();
        setButtons();
        setPurchase();
    }

    private void setDelegate() {
        buyList[0] = buyPopulation;
        buyList[1] = buyMoney;
        buyList[2] = buyFood;
        buyList[3] = buyReducePollution;
        buyList[4] = buyShield;
    }

    private void setButtons() {
        adsButton.onClick.AddListener(() => {
            Singleton<AdsContrler>.Instance.showAds(gameObject);
        });
        adsButton.onClick.AddListener(playSound);

        inAppButton.onClick.AddListener(() => {
            inAppModal.SetActive(true);
        });
        inAppButton.onClick.AddListener(playSound);

        for (int i = 0; i < buyButtons.Length; i++) {
            // Copies the loop index so each lambda keeps its own value; capturing i directly would
            // give every button the final value of i.
            int tmp = i;
            buyButtons[tmp].onClick.AddListener(() => {
                openBuyModal(tmp);
            });
        }
    }

    /// <summary>
    /// Credits one ad reward and refreshes the balance and buy buttons.
    /// </summary>
    private void finishAds() {
        save.jewel += jewelAdd;
        checkJewel();
    }

    private void openBuyModal(int select) {
        questionModalObject.SetActive(true);
        setModalText(select);

        // Clearing first means confirm acts only on the latest selection. The purchase flow shares
        // this button, so old handlers from either flow would otherwise fire too.
        questionModalButton.onClick.RemoveAllListeners();
        questionModalButton.onClick.AddListener(() => {
            setQuestionButton(select);
        });

        playSound();
    }

    private void playSound() {
        audioManager.playSound("start_button");
    }

    /// <summary>
    /// Both texts are filled now so the bought modal is ready after confirm. For select 3 the term
    /// is "Shop/PollutionTitle" and the count is -10000.
    /// </summary>
    private void setModalText(int select) {
        string stat = ScriptLocalization.Get(selectedStatText(select));
        int statCount = selectedStatCount(select);

        questionModalText.text = string.Format(ScriptLocalization.Get("Shop/questionModal"), jewelCost, stat, statCount);
        boughtText.text = string.Format(ScriptLocalization.Get("Shop/boughtModal"), stat, statCount);
    }

    private string selectedStatText(int select) {
        switch (select) {
            case 0:
                return "Shop/PopulationTitle";
            case 1:
                return "Shop/MoneyTitle";
            case 2:
                return "Shop/FoodTitle";
            case 3:
                return "Shop/PollutionTitle";
            case 4:
                return "Shop/ShieldTitle";
            default:
                return "error";
        } 
    }

    /// <summary>
    /// These counts mirror the amounts applied by the buy* methods and must be changed together
    /// with them.
    /// </summary>
    private int selectedStatCount(int select) {
        switch (select) {
            case 0:
                return 10000;
            case 1:
                return 20000;
            case 2:
                return 10000;
            case 3:
                return -10000;
            case 4:
                return 5;
            default:
                return -1;
        }
    }

    private void setQuestionButton(int select) {
        questionModalObject.SetActive(false);
        useJewel(select);
        boughtModal.SetActive(true);
    }

    /// <summary>
    /// Jewels are deducted before the boost is applied. The refreshes then update the buy buttons,
    /// the resource display and the shield display.
    /// </summary>
    private void useJewel(int select) {
        save.jewel -= jewelCost;
        buyList[select]();
        checkJewel();
        resourceView.refreshView();
        disasterContrler.updateShield();
    }

    private void buyPopulation() {
        status.current.population += 10000;

    }

    private void buyMoney() {
        status.current.money += 20000;
    }

    private void buyFood() {
        status.current.food += 10000;
    }

    private void buyReducePollution() {
        status.current.pollution -= 10000;
    }

    private void buyShield() {
        status.ability.shield += 5;
    }

    /// <summary>
    /// Each label gets the store's localized price for the same index, so InAppProducts needs at
    /// least as many entries as purchaseButtons.
    /// </summary>
    private void setPurchase() {
        for (int i = 0; i < purchaseButtons.Length; i++) {
            int tmp = i;
            purchaseButtons[tmp].onClick.AddListener(() => {
                openPurchaseModal(tmp);
            });
            purchaseCost[tmp] = UM_InAppPurchaseManager.InAppProducts[tmp].LocalizedPrice;
            purchasePriceText[tmp].text = purchaseCost[tmp];
        }
    }

    private void openPurchaseModal(int select) {
        questionModalObject.SetActive(true);
        setPurchaseText(select);

        questionModalButton.onClick.RemoveAllListeners();
        questionModalButton.onClick.AddListener(() => {
            setPurchaseButton(select);
        });

        playSound();
    }

    private void setPurchaseText(int select) {
        questionModalText.text = string.Format(ScriptLocalization.Get("Shop/purchaseModal"), purchaseCost[select], purchaseJewel[select]);
        boughtText.text = string.Format(ScriptLocalization.Get("Shop/purchaseBought"), purchaseJewel[select]);
    }

    /// <summary>
    /// Only starts the store purchase; jewels are credited later in completePurchase.
    /// </summary>
    private void setPurchaseButton(int select) {
        inApp.purchaseJewel(select);
    }

    /// <summary>
    /// Credits the pack for the given index, refreshes the buy buttons and reports the transaction.
    /// </summary>
    public void completePurchase(int select) {
        boughtModal.SetActive(true);
        save.jewel += purchaseJewel[select];
        checkJewel();

        sendEventGoogle(select);
    }

    private void sendEventGoogle(int select) {
        // Index 0 reports 1000, index 1 reports 5000 and any other index 10000.
        float amount = select == 0 ? 1000 : select == 1 ? 5000 : 10000;
        GA_Manager.Client.SendTransactionHit(GA_Manager.ClientId, "Google", "KRW", amount, 0f, 0f);
    }

    /// <summary>
    /// The label's current text serves as the format string, with jewelAdd filling {0}.
    /// </summary>
    private void setJewelPrice() {
        adsjewelText.text = string.Format(adsjewelText.text, jewelAdd);
    }
}
