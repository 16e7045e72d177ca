/*
 * Sets up iOS in-app purchases through a lazily created singleton. init subscribes the store
 * handlers, registers every id in productIds and loads the store. The init callback caches the
 * product list and advances LoadingGame.currentStep. Each purchased transaction's receipt is
 * appended to a PlayerPrefs string, the buy callback runs and the receipt is sent to
 * HttpHelper.iosNativeVerify. reissueProp later resends every stored receipt.
 */
using UnityEngine;
using System.Collections.Generic; 
using SA.Common.Pattern;
using System;

public class IOSNativeManager
{
	public  const string d600 = "com.dallero.game.peekaboo60ZS";
	public  const string d3000 = "com.dallero.game.peekaboo300ZS";
	public  const string d9800 = "com.dallero.game.peekaboo680ZS";
	public  const string d19800 = "com.dallero.game.peekaboo1280ZS";
	public  const string d32800 = "com.dallero.game.peekaboo3280ZS";
	public  const string d64800 = "com.dallero.game.peekaboo64800JB";

   

	/// <summary>
	/// Mirrors the ids handed to the store during init.
	/// </summary>
	static public List<string> pId = new List<string>();

	public static string[] productIds = SDK3RDID.productIds;


	public static List<  IOSProductTemplate > products = null;

	//单例
	public static IOSNativeManager iOSNativeManager = null;

	public static IOSNativeManager getInstance(){
		if (iOSNativeManager == null) {
			iOSNativeManager = new IOSNativeManager ();
		}
		return iOSNativeManager;
	}

	public bool isLoading;

	/// <summary>
	/// Only the first call subscribes handlers and loads the store. Later calls just advance
	/// LoadingGame.currentStep; on the first call that step is advanced by OnStoreKitInitComplete
	/// instead, and only on success.
	/// </summary>
	public void init(){

		if(!isLoading){
			isLoading = true;

			IOSNativeSettings.Instance.AppleId = "0000000000";
			IOSInAppPurchaseManager.OnStoreKitInitComplete += OnStoreKitInitComplete;

			//subscribe for purchase compleat event
			IOSInAppPurchaseManager.OnTransactionComplete += OnTransactionComplete;

			//2列表消耗型的产品id
			foreach (string _Id in productIds) 
			{
				Singleton<IOSInAppPurchaseManager>.Instance.AddProductId (_Id);
				pId.Add (_Id);
			} 
			//store would not load poducts from apple store untill you call Init method
			//calback would notify you abou init status, and abelable products

			Singleton<IOSInAppPurchaseManager>.Instance.LoadStore (false);
		}
		else{
			LoadingGame.currentStep ++;
		}
	}



	private static void OnStoreKitInitComplete(SA.Common.Models.Result result)
	{
		
			// The handler unsubscribes before doing anything else, so it runs at most once per
			// subscription.
			IOSInAppPurchaseManager.OnStoreKitInitComplete -= OnStoreKitInitComplete;

		if(result.IsSucceeded) {
				Debug.Log("Inited successfully, Available products count: " + Singleton<IOSInAppPurchaseManager>.Instance.Products.Count);


				products = Singleton<IOSInAppPurchaseManager>.Instance.Products ;
                // On failure, currentStep is not advanced and only the error is logged.
                LoadingGame.currentStep ++;
			foreach(IOSProductTemplate _template in Singleton<IOSInAppPurchaseManager>.Instance.Products)
			{

				Debug.Log("id" + _template.Id);
				Debug.Log("title" + _template.DisplayName);
				Debug.Log("description" + _template.Description);
				Debug.Log("price" + _template.Price);
				Debug.Log("localizedPrice" + _template.LocalizedPrice);
				Debug.Log("currencySymbol" + _template.CurrencySymbol);
				Debug.Log("currencyCode" + _template.CurrencyCode);
				Debug.Log("-------------");
					
			}


			} else {
				Debug.Log("StoreKit Init Failed.  Error code: " + result.Error.Code + "\n" + "Error description:" + result.Error.Message);
			}
        }

    public delegate void DelegateBuyCallBack();

    public static DelegateBuyCallBack buyCallBack;

    public static string currentBuyKey;

    private static void OnTransactionComplete(IOSStoreKitResult result)
	{


        Debug.Log ("OnTransactionComplete: " + result.ProductIdentifier);
		Debug.Log ("OnTransactionComplete: state: " + result.State);
		Debug.Log ("OnTransactionComplete:rece" + result.Receipt);

		switch (result.State) {

		// A stored value of "null" means no receipts are saved yet. Otherwise the new receipt is
		// joined on with a ten-comma separator that reissueProp splits on; receipts A then B give
		// "A,,,,,,,,,,B".
		case InAppPurchaseState.Purchased:

			//无凭证信息保存

			if (PlayerPrefs.GetString (BrareRa.Utils.OrderReceipt, "null").Equals ("null")) {

                //保存凭证信息

                PlayerPrefs.SetString (BrareRa.Utils.OrderReceipt, result.Receipt);
              
            } else {

				//追加凭证信息
				PlayerPrefs.SetString (BrareRa.Utils.OrderReceipt, PlayerPrefs.GetString (BrareRa.Utils.OrderReceipt) + ",,,,,,,,,," + result.Receipt);
			}

            // buyCallBack runs before verification is requested and is not cleared here, so it
            // fires for each later purchase until it is replaced.
            if(buyCallBack != null)
            {
                buyCallBack();
            }
            BrareRa.HttpHelper.iosNativeVerify (result.Receipt);
		

			break;


		case InAppPurchaseState.Restored:
			IOSNativeUtility.HidePreloader();
			break;
		}

       

    }

    //内购
    public static void buyProduct(string key, DelegateBuyCallBack back) {
	
	}

	public static void reissueProp(){

		string _sss = PlayerPrefs.GetString (BrareRa.Utils.OrderReceipt, "null");

		if (!_sss.Equals ("null")) {

			// RemoveEmptyEntries drops empty pieces. Each stored receipt is sent for verification
			// again, and the stored string is left unchanged.
			string[] _sa = _sss.Split (new string[] { ",,,,,,,,,," }, StringSplitOptions.RemoveEmptyEntries);

			foreach (string _s in _sa) {
				BrareRa.HttpHelper.iosNativeVerify (_s);
			}

		}
	}

}
