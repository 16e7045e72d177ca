// Stand-in for Stan's Assets IOS Native store kit (IOSInAppPurchaseManager, IOSNativeSettings, IOSNativeUtility,
// IOSProductTemplate, IOSStoreKitResult, InAppPurchaseState, SA.Common.*; plug-in not available). On an iOS device
// (Application.platform) LoadStore lists the products asked for, elsewhere it answers that the store could not be
// loaded (a test may make it load: IOSInAppPurchaseManager.TestStoreAvailable); nothing is ever bought.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA.Common.Models
{
    public class Error
    {
        public Error(int code, string message) { Code = code; Message = message; }
        public int Code { get; private set; }
        public string Message { get; private set; }
    }

    public class Result
    {
        public Result() { }
        public Result(Error error) { Error = error; }
        public Error Error { get; private set; }
        public bool IsSucceeded { get { return Error == null; } }
    }
}

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = UnityEngine.Object.FindObjectOfType<T>();
                    if (instance == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        UnityEngine.Object.DontDestroyOnLoad(go);
                        instance = go.AddComponent<T>();
                    }
                }
                return instance;
            }
        }
    }
}

public enum InAppPurchaseState { Purchased, Restored, Deferred, Failed }

public class IOSNativeSettings
{
    static IOSNativeSettings instance;

    public static IOSNativeSettings Instance
    {
        get
        {
            if (instance == null) instance = new IOSNativeSettings();
            return instance;
        }
    }

    public string AppleId = "";
}

public static class IOSNativeUtility
{
    /// <summary>
    /// Does nothing in this stub, while the plug-in's call hides the native loading indicator on
    /// the device.
    /// </summary>
    public static void HidePreloader() { }
}

public class IOSProductTemplate
{
    public string Id { get; set; }
    public string DisplayName { get; set; }
    public string Description { get; set; }
    public float Price { get; set; }
    public string LocalizedPrice { get; set; }
    public string CurrencySymbol { get; set; }
    public string CurrencyCode { get; set; }
}

public class IOSStoreKitResult
{
    public IOSStoreKitResult(string productIdentifier, InAppPurchaseState state, string receipt)
    {
        ProductIdentifier = productIdentifier;
        State = state;
        Receipt = receipt;
    }

    public string ProductIdentifier { get; private set; }
    public InAppPurchaseState State { get; private set; }
    public string Receipt { get; private set; }
}

public class IOSInAppPurchaseManager : SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>
{
    // Test switch: the store loads its product list (still nothing can be bought).
    public static bool TestStoreAvailable;

    static IOSInAppPurchaseManager()
    {
        StubEngine.Resetting += () =>
        {
            TestStoreAvailable = false;
            OnStoreKitInitComplete = null;
            OnTransactionComplete = null;
        };
    }

    public static event Action<SA.Common.Models.Result> OnStoreKitInitComplete;
    public static event Action<IOSStoreKitResult> OnTransactionComplete;

    [NonSerialized] readonly List<string> productIds = new List<string>();
    [NonSerialized] readonly List<IOSProductTemplate> products = new List<IOSProductTemplate>();

    public List<IOSProductTemplate> Products { get { return products; } }

    public void AddProductId(string productId)
    {
        if (!productIds.Contains(productId)) productIds.Add(productId);
    }

    // Answers on the next frame, as the store's native callback does.
    public void LoadStore(bool forceLoad = false)
    {
        StubEngine.Post(() =>
        {
            SA.Common.Models.Result result;
            if (TestStoreAvailable || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                products.Clear();
                // Each loaded product takes its id as display name, keeps a Price of 0 and has
                // empty price and currency strings, whereas StoreKit fills these with the App
                // Store's localized product details.
                foreach (string id in productIds) products.Add(new IOSProductTemplate { Id = id, DisplayName = id, Description = "", LocalizedPrice = "", CurrencySymbol = "", CurrencyCode = "" });
                result = new SA.Common.Models.Result();
            }
            else
            {
                result = new SA.Common.Models.Result(new SA.Common.Models.Error(0, "Store Kit is not available on this platform"));
            }
            if (OnStoreKitInitComplete != null) OnStoreKitInitComplete(result);
        });
    }
}
