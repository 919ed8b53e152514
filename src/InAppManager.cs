/*
 * Connects billing, analytics tracking and the game service at startup, then buys one of three
 * jewel products by index and passes the index to the shop when the purchase succeeds.
 */
using UnityEngine;

public class InAppManager : MonoBehaviour {

	[SerializeField]
	private ShopContrler shop;

	/// <summary>
	/// Stored so the purchase callback can report which product finished.
	/// </summary>
	private int buyingItem;

	private string[] PRODUCT_ID = new string[3] {"jewel700", "jewel5000", "jewel10000"};

	private void Start() {
		UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
		UM_InAppPurchaseManager.Client.Connect();

		SA.Analytics.Google.GA_Manager.StartTracking();
		SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.Connect();
	}

	private void OnBillingConnectFinishedAction(UM_BillingConnectionResult result) {
		UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnectFinishedAction;

		if (result.isSuccess) {
			// 연결 성공.
		}
		else {
			// 에러.
		}
	}

	public void purchaseJewel(int num) {
		buyingItem = num;
		// The handler is added for each purchase and removed in its own callback, so one purchase
		// flow never triggers it twice. num must be 0, 1 or 2.
		UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;
		UM_InAppPurchaseManager.Client.Purchase(PRODUCT_ID[buyingItem]);
	}

	private void OnPurchaseFlowFinishedAction(UM_PurchaseResult result) {
		UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFlowFinishedAction;

		if (result.isSuccess) {
			shop.completePurchase(buyingItem);
		}
		else {
			// 결제 실패.
		}
	}

}
