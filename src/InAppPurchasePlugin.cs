/*
 * Bridges Unity code to a Java in-app purchase wrapper on Android and turns its replies into
 * static C# events. The static initializer creates a hidden receiver GameObject and the Java
 * object. Public calls such as requestProductData, purchaseProduct and
 * restoreCompletedTransactions forward to that object, and the instance methods raise the matching
 * events. In the editor the public calls skip Java and answer at once with an empty product list,
 * a cancel or a finished restore. With auto update on, completed and restored transactions are
 * recorded in a static list that isProductPurchased checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class InAppPurchasePlugin : MonoBehaviour
{
	public delegate void EventType_ProductDataArray(ProductData[] pd);
	public delegate void EventType_String(string s);
	public delegate void EventType_String_Int(string s, int i);
	public delegate void EventType_String_Int_String(string s1, int i, string s2);
    public delegate void EventType_String_String(string s1, string s2);
    public delegate void EventTypeNullArgs();

    public class ProductData
	{
		public readonly string identifier;
		public readonly string price;
		public readonly string title;
		public readonly string description;
		
		public ProductData(string productIdentifier, string productPrice, string productTitle, string productDescription)
		{
			identifier = productIdentifier;
			price = productPrice;
			title = productTitle;
			description = productDescription;
		}
	}

    /// <summary>
    /// Created during static initialization, so the receiver exists before any request is made; its
    /// Start marks it DontDestroyOnLoad so it survives scene loads.
    /// </summary>
    private static readonly InAppPurchasePlugin iapp = (new GameObject("InAppPurchasePluginReceive#")).AddComponent<InAppPurchasePlugin>();

    static string nativeJavaClassName = "com.UnityGoogleIapPlugin.Wrapper";

    private static bool canUseIap = false;

    private static AndroidJavaObject ajo = null;

    /// <summary>
    /// Static initializers run in textual order, so this must stay below nativeJavaClassName and
    /// ajo. If it were moved above them, the Java object would be built with a null class name, or
    /// the later ajo = null would discard it.
    /// </summary>
    static bool m_isInitialed = initialPlugin();

    private static bool m_bInAppPurchaseAutoUpdate = false;
	private static bool m_isInAppPurchaseUpdated = false;
	private static List<string> m_purchasedProducts = new List<string>();
	
	/// <summary>
	/// Outgoing product identifiers are joined with U+FFFF, and product replies separate products
	/// with U+FFFF and the fields within a product with U+FFFE.
	/// </summary>
	private static string m_separator0 = new string(new char[]{(char)0xFFFF});
	private static string m_separator1 = new string(new char[]{(char)0xFFFE});

    public static event EventType_ProductDataArray onProductsRequestDidReceiveResponse;
    public static event EventType_String_Int_String onRestoredTransaction;
    public static event EventType_String_Int_String onCompletedTransaction;
    public static event EventType_String onCancelledTransaction;
    public static event EventType_String_String onFailedTransaction;
    public static event EventTypeNullArgs onRestoreCompletedTransactionsFinished;
    public static event EventType_String onFailedToRestoreCompletedTransactions;

    void Start()
    {
        DontDestroyOnLoad(this);
    }

    //安卓支付成功
    void OnLaunchPurchaseSuccess(string message)
    {
        // Only one string arrives here, so it is used as both the product id and the receipt, with
        // a fixed quantity of 1.
        OnCompletedTransactionForAndroid(message, 1, message);
    }

    //安卓支付取消
    void OnLaunchPurchaseCancel(string message)
    {
        OnCancelledTransaction(message);
    }

    //安卓支付错误
    void OnLaunchPurchaseFail(string message)
    {
        // The message must contain a '+'. The text before the first '+' becomes the first argument
        // and the text up to the next '+' becomes the error; with no '+', reading tempStr[1]
        // throws.
        string[] tempStr= message.Split(new string[] { "+" }, StringSplitOptions.None);
        OnFailedTransactionForAndroid(tempStr[0], tempStr[1]);
    }

    //google 初始化成功
    void OnInitIapSuccess(string message)
    {
        // canMakePayments reports false until this callback has arrived.
        canUseIap = true;
    }

    //google 初始化失败
    void OnInitIapFail(string message)
    {
        canUseIap = false;
    }

    void OnDestroy()
    {
        // Once ajo is disposed and set to null, the request, purchase and restore calls below do
        // nothing, because each checks ajo for null.
        if (ajo != null)
            ajo.Dispose();

        ajo = null;
    }

    private static void _addTransactionObserverIAP()
    {
        // Builds the Java wrapper only once, passing the false flag and the Google key from
        // IAPSettings to its constructor.
        if (ajo == null)
        {
            const bool enablePendingPurchases = false; 
            ajo = new AndroidJavaObject(nativeJavaClassName, enablePendingPurchases, IAPSettings.GoogleKey); //初始化purchasing
        }
    }

    
    private static bool initialPlugin(){

        if (!Application.isEditor)
        {
            _addTransactionObserverIAP();    
        }

        if (m_isInitialed)
        {
            m_isInitialed = true;
        }
		return true;
	}

    

    private static bool _canMakePaymentsIAP()
    {
        return canUseIap;
    }
	
	public static bool canMakePayments()
    {
        if(Application.isEditor)
            return false;
        else
            return _canMakePaymentsIAP();
	}
	
	private static void _requestProductDataIAP(string productIdsSequence)
	{
        if (ajo != null)
            ajo.Call("RequestProductData", productIdsSequence);
	}
	
	public static void requestProductData(string[] productIdentifiers)
	{
		if(Application.isEditor)
		{
			// The editor answers right away with an empty string, which parses to an empty product
			// array.
			iapp.OnProductsRequestDidReceiveResponse(string.Empty);
		}else{
			_requestProductDataIAP(string.Join(m_separator0, productIdentifiers));
		}
	}
	
	private void OnProductsRequestDidReceiveResponse(string productsSequence)
	{
		if(onProductsRequestDidReceiveResponse != null)
		{
			onProductsRequestDidReceiveResponse(parseProductsSequence(productsSequence));
		}
	}

	private static ProductData[] parseProductsSequence(string productsSequence)
	{
		// Example: "a<FFFE>1.99<FFFE>A<FFFE>d<FFFF>b<FFFE>2.99" splits into two products. The
		// first has four fields and fills slot 0; the second has only two and is skipped, so a
		// two-slot array comes back with slot 1 null. Fields past the fourth are ignored, and if
		// no product qualifies a new empty array is returned.
		string[] products = productsSequence.Split(m_separator0.ToCharArray());
		int length = products.Length;
		char[] separator = m_separator1.ToCharArray();
		ProductData[] productsData = new ProductData[length];
		int count = 0;
		foreach (string product in products)
		{
			string[] data = product.Split(separator);
			if(data.Length > 3)
			{
				productsData[count] = new ProductData(data[0], data[1], data[2], data[3]);
				count++;
			}
		}
		return count > 0 ? productsData : new ProductData[0];
	}

	/// <summary>
	/// Buy an item from the store
	/// </summary>
	/// <param name="productIdentifier">Product identifier for the item we are requesting to buy.</param>
	private static void _purchaseProductIAP(string productIdentifier, int quantity, string payLoad)
	{
        // The Java Purchase call receives the identifier, a literal true and the payload.
        if (ajo != null)
            ajo.Call("Purchase", productIdentifier, true, payLoad);//生成订单

	}

	public static void purchaseProduct(string productIdentifier)
	{
		purchaseProduct(productIdentifier, 1,string.Empty);
	}
	
	public static void purchaseProduct(string productIdentifier, int quantity, string payLoad)
	{
		if(Application.isEditor)
		{
			// The editor has no store, so every purchase there immediately reports as cancelled.
			iapp.OnCancelledTransaction(productIdentifier);
		}else{
			_purchaseProductIAP(productIdentifier, quantity, payLoad);
		}
	}


	
	private void OnRestoredTransaction(string productId, int quantity, string receipt)
	{
		if(onRestoredTransaction != null)
		{
			onRestoredTransaction(productId, quantity, receipt);
		}
	}
	
	private void OnCompletedTransaction(string jsonReceive)
	{
	
		// Expects a JSON object with productID, quantity and receipt keys; quantity is read as
		// text and then converted to an int.
		JsonData receive = JsonMapper.ToObject<JsonData>(jsonReceive);
		string productId = receive["productID"].ToString();
		int quantity = Convert.ToInt32(receive["quantity"].ToString());
		string receipt = receive["receipt"].ToString();
        

		if(onCompletedTransaction != null)
		{
			onCompletedTransaction(productId, quantity, receipt);
		}
	}
	
	
	private void OnCompletedTransactionForAndroid(string productId, int quantity, string receipt)
	{
	
		if(onCompletedTransaction != null)
		{
			onCompletedTransaction(productId, quantity, receipt);
		}
	}
	
	private void OnCancelledTransaction(string productId)
	{
		if(onCancelledTransaction != null)
		{
			onCancelledTransaction(productId);
		}
	}
	
	private void OnFailedTransaction(string errorDescription)
	{
        if (onFailedTransaction != null)
        {
            // Generic failures pass the literal "None" in place of a product identifier.
            onFailedTransaction("None", errorDescription);
        }
    }

    private void OnFailedTransactionForAndroid(string  str1, string error)
    {
        if (onFailedTransaction != null)
        {
            onFailedTransaction(str1, error);
        }
    }

    private static void _restoreCompletedTransactionsIAP()
    {
        if (ajo != null)
            ajo.Call("RestoreCompletedTransactions");
    }
	
	public static void restoreCompletedTransactions()
	{
		// Clearing the list and the flag first means isProductPurchased and isInAppPurchaseUpdated
		// report false until restored transactions arrive and the finish callback sets the flag
		// again.
		isInAppPurchaseUpdated = false;
		m_purchasedProducts.Clear();
		if(Application.isEditor)
		{
			iapp.OnRestoreCompletedTransactionsFinished();
		}else{
			_restoreCompletedTransactionsIAP();
		}
	}
	
	private void OnRestoreCompletedTransactionsFinished()
	{
		isInAppPurchaseUpdated = true;
		if(onRestoreCompletedTransactionsFinished != null)
		{
			onRestoreCompletedTransactionsFinished();
		}
	}
	
	private void OnFailedToRestoreCompletedTransactions(string errorDescription)
	{
		if(onFailedToRestoreCompletedTransactions != null)
		{
			onFailedToRestoreCompletedTransactions(errorDescription);
		}
	}

	public static void setInAppPurchaseAutoUpdate(bool bEnable)
	{
		if(bEnable)
		{
			// The guard stops repeated enables from subscribing didPurchasedProduct twice.
			// Disabling removes it without checking, which has no effect when it was not
			// subscribed.
			if(false == m_bInAppPurchaseAutoUpdate)
			{
				Debug.Log("setInAppPurchaseAutoUpdate: Enable");
				m_bInAppPurchaseAutoUpdate = true;
				onRestoredTransaction += didPurchasedProduct;
				onCompletedTransaction += didPurchasedProduct;
			}
		}else{
			Debug.Log("setInAppPurchaseAutoUpdate: Disable");
			m_bInAppPurchaseAutoUpdate = false;
			onRestoredTransaction -= didPurchasedProduct;
			onCompletedTransaction -= didPurchasedProduct;
		}
	}
	
	
	public static bool isProductPurchased(string identifier)
	{
		return m_purchasedProducts.Contains(identifier);
	}
	
	public static bool isInAppPurchaseUpdated
	{
		get
		{
			return m_isInAppPurchaseUpdated;
		}
		private set
		{
			m_isInAppPurchaseUpdated = value;
		}
	}
	
	private static void didPurchasedProduct(string identifier, int quantity, string receipt)
	{
		// Duplicates are dropped, so completing the same product twice leaves a single entry.
		if(false == isProductPurchased(identifier))
		{
			m_purchasedProducts.Add(identifier);
		}
	}
}
