/*
 * Sells in-app products through Unity IAP. Each InAppProduct enum member carries an InAppValue
 * attribute that gives its store ID and type. In Start, ManagerPurchase builds one DataInApp per
 * enum member and registers all but NONE with the store; OnInitialized later fills each entry with
 * localized store data. Purchases go from BuyProduct to the store and come back through
 * ProcessPurchase, which marks the entry as bought. The public Action fields report
 * initialisation, purchases, failures and restores to callers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Purchasing;

/// <summary>
/// Placed on enum fields. The type text must be Consumable, NonConsumable or Subscription; any
/// other text leaves _inAppType at the enum's default value.
/// </summary>
public class InAppValue : System.Attribute 
{
	private readonly string _inAppName;
	private readonly InAppType _inAppType;
	private readonly string _inAppID;
	
	public InAppValue(string inAppName, string inAppType, string inAppID) 
	{
		_inAppName = inAppName;
		
		if(inAppType == "Consumable")
			_inAppType = InAppType.Consumable;
		else if(inAppType == "NonConsumable")
			_inAppType = InAppType.NonConsumable;
		else if(inAppType == "Subscription")
			_inAppType = InAppType.Subscription;
		
		_inAppID = inAppID;
	}
	
	public string InAppName
	{
		get { return _inAppName; }
	}
	
	public InAppType Type
	{
		get { return _inAppType; }
	}

	public string InAppID 
	{
		get { return _inAppID; }
	}
	
	/// <summary>
	/// Reads the attribute by reflection from the field named by the enum value, and returns null
	/// when that field has none. A value that is not a named member has no field, so fi is null and
	/// the call throws.
	/// </summary>
	public static InAppValue GetInApp(System.Enum value) 
	{
		InAppValue attribute = null;
		System.Type type = value.GetType();
		System.Reflection.FieldInfo fi = type.GetField(value.ToString());
		InAppValue[] attributes = fi.GetCustomAttributes(typeof(InAppValue), false) as InAppValue[];
		
		if (attributes.Length > 0) 
		{
			attribute = attributes[0];
		}
		
		return attribute;
	}
}

[System.Serializable]
public class DataInApp
{
	public InAppProduct inAppProduct;
	public string name = string.Empty;
	public string localizedPrice = string.Empty;
	public string receipt = string.Empty;
	public string isoCurrencyCode = string.Empty;
	public float localizedPriceValue;

	public static DataInApp Create(InAppProduct inAppProduct)
	{
		DataInApp obj = new DataInApp();
		obj.inAppProduct = inAppProduct;
		return obj;
	}

	public void SetData(string name, string localizedPriceString, string receipt, string isoCurrencyCode, float localizedPriceValue)
	{
		this.name = name;
		this.localizedPrice = localizedPriceString;
		this.localizedPriceValue = localizedPriceValue;
		this.receipt = receipt;
		this.isoCurrencyCode = isoCurrencyCode;
	}

	public void Purchase()
	{
		// Calls into the game first, then stores a PlayerPrefs flag under the store ID, which
		// Purchased reads back.
		string strIAPID = InAppValue.GetInApp(this.inAppProduct).InAppID;
		ManagerGame.Instance.MakeBuy(strIAPID);
		PlayerPrefs.SetInt(strIAPID, 1);
	}

	public bool Purchased()
	{
		// True only when that flag is exactly 1; a missing key reads as 0, so an unbought product
		// gives false.
		return PlayerPrefs.GetInt(InAppValue.GetInApp(this.inAppProduct).InAppID) == 1 ? true: false;
	}
}

public class ManagerPurchase : MonoBehaviour, IStoreListener 
{
	#region Singleton

	private static ManagerPurchase _instance = null;

	public static ManagerPurchase Instance
	{
		get { return _instance; }
	}

	#endregion Singleton
	
	#region Vars

	/// <summary>
	/// Static, so IsInitialized reflects the store state from any instance; both values stay null
	/// until OnInitialized runs.
	/// </summary>
	private static IStoreController m_StoreController;                          // The Unity Purchasing system.

	private static IExtensionProvider m_StoreExtensionProvider;					// The store-specific Purchasing subsystems.

	public List<DataInApp> arrayDataInApps;
	#endregion Vars
	
	#region BASE_FUNCS

	void Start () 
	{
		if (_instance == null)
		{
			// The singleton is set in Start rather than Awake, so Instance is null during other
			// scripts' Awake and any Start that runs earlier.
			_instance = this;
			InitContent();
		}
	}
	
	public void InitContent()
	{
		arrayDataInApps = new List<DataInApp>();
		System.Array itemValues = System.Enum.GetValues(typeof(InAppProduct));

		for(int i = 0; i < itemValues.Length; i++)
		{
			// Every enum member, NONE included, gets an entry, so after this loop a lookup by
			// InAppProduct always finds one.
			InAppProduct inAppValue = (InAppProduct)itemValues.GetValue(i);
			DataInApp dataInApp = DataInApp.Create(inAppValue);
			arrayDataInApps.Add(dataInApp);
		}
		
		if(arrayDataInApps.Count == 0)
		{
			return;
		}
		
		ManagerMessage.Message("ManagerPurchase - Init - 1");
		
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		for(int i = 0; i < arrayDataInApps.Count; i++)
		{
			InAppProduct inAppProduct = arrayDataInApps[i].inAppProduct;
			
			// NONE stays in the list but is never registered with the store.
			if(inAppProduct == InAppProduct.NONE)
			{
				continue;
			}
			
			ManagerMessage.Message("InAppValue.GetInApp(inAppProduct).InAppID - = " + InAppValue.GetInApp(inAppProduct).InAppID);
			builder.AddProduct(InAppValue.GetInApp(inAppProduct).InAppID, ProductTypeConvertor(InAppValue.GetInApp(inAppProduct).Type));
		}

		ManagerMessage.Message("ManagerPurchase - Init - 2");
		// Initialisation is asynchronous and ends in OnInitialized or OnInitializeFailed;
		// BuyProduct fails until OnInitialized has run.
		UnityPurchasing.Initialize(this, builder);
		ManagerMessage.Message("ManagerPurchase - Init - 3");
	}
	
	#endregion BASE_FUNCS
	
	#region Public_Func
	
	public static bool IsInitialized()
	{
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}
	
	public static void BuyProduct(InAppProduct inAppProduct)
	{
		// With no instance, the call returns silently without any failure callback.
		if (_instance == null) return;

		if (IsInitialized())
		{
			InAppValue value = InAppValue.GetInApp(inAppProduct);
			// A product that is missing from the store or cannot be bought takes the
			// ProductUnavailable failure path; an uninitialised store reports Unknown.
			Product product = m_StoreController.products.WithID(value.InAppID);

			if (product != null && product.availableToPurchase)
			{
				ManagerMessage.Message("ManagerPurchase - BuyProduct - " + string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

				m_StoreController.InitiatePurchase(product);
			}
			else
			{
				ManagerMessage.Message("ManagerPurchase - BuyProduct - FAIL. Not purchasing product, either is not found or is not available for purchase");
				
				if (Instance.CallBack_OnPurchaseFailed != null)
				{
					Instance.CallBack_OnPurchaseFailed(inAppProduct, PurchaseFailureReason.ProductUnavailable.ToString());
				}
			}
		}
		else
		{
			ManagerMessage.Message("ManagerPurchase - BuyProduct - FAIL. Not initialized");
			
			if (Instance.CallBack_OnPurchaseFailed != null)
			{
				Instance.CallBack_OnPurchaseFailed(inAppProduct, PurchaseFailureReason.Unknown.ToString());
			}
		}
	}
	
	public static void RestorePurchases()
	{
		if (_instance == null) return;
		
		if (!IsInitialized())
		{
			ManagerMessage.Error("ManagerPurchase - RestorePurchases - Not initialized");
			
			if (_instance.CallBack_Restored != null)
				_instance.CallBack_Restored(false);
			
			return;
		}
		
        // Restoring is only attempted on iOS and macOS players; on other platforms the callback
        // gets false. Restored items come back through ProcessPurchase, while the callback only
        // reports whether the restore request succeeded.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
			// IOS
			IAppleExtensions apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			
			apple.RestoreTransactions((result) =>
			{
				ManagerMessage.Message("ManagerPurchase - RestorePurchases - RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			                          
				if (_instance.CallBack_Restored != null)
					_instance.CallBack_Restored(result);
			});
        }
        else
        {
			ManagerMessage.Error("ManagerPurchase - RestorePurchases - Not supported on this platform." + "Current = " + Application.platform);

			if (_instance.CallBack_Restored != null)
				_instance.CallBack_Restored(false);
        }
	}
	
	public Action CallBack_OnInitialized;
	public Action<string> CallBack_OnInitializeFailed;
	public Action<InAppProduct> CallBack_ProductPurchased;
	public Action<InAppProduct, string> CallBack_OnPurchaseFailed;
	public Action<bool> CallBack_Restored;
	
	#endregion Public_Func
	
	#region My_Funcs
	
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		ManagerMessage.Message("ManagerPurchase - OnInitialized");
		
		// Each store product is matched to the entry with the same store ID, with a reflection
		// lookup for every pair; products with no entry are only logged.
		Product[] products = controller.products.all;
		ManagerMessage.Message("ManagerPurchase - " + products.Length);
		
		for (int i = 0; i < products.Length; i++)
		{
			for(int j = 0; j < arrayDataInApps.Count; j++)
			{
				InAppProduct inAppID = arrayDataInApps[j].inAppProduct;
				
				if(InAppValue.GetInApp(inAppID).InAppID == products[i].definition.id)
				{
					arrayDataInApps[j].SetData(products[i].metadata.localizedTitle, products[i].metadata.localizedPriceString, products[i].receipt, products[i].metadata.isoCurrencyCode, (float)products[i].metadata.localizedPrice);
					break;
				}
			}
			
			ManagerMessage.Message("ManagerPurchase - OnInitialized - id = " + products[i].definition.id +"  localizedPrice = "+ products[i].metadata.localizedPrice + " isoCurrencyCode = " + products[i].metadata.isoCurrencyCode + " localizedPriceString = " + products[i].metadata.localizedPriceString);
		}
		
		// Stored only after the entries are filled, so once IsInitialized is true the localized
		// prices are ready.
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;

		if (CallBack_OnInitialized != null)
		{
			CallBack_OnInitialized();
		}
	}
	
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		ManagerMessage.Message("ManagerPurchase - OnInitializeFailed");
		ManagerMessage.Error("ManagerPurchase - OnInitializeFailed - " + error);
		
		if (CallBack_OnInitializeFailed != null)
		{
			CallBack_OnInitializeFailed (error.ToString());
		}
	}
	
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		if (args.purchasedProduct != null)
		{
			// The lookup result is used directly, so every purchased ID must belong to an entry.
			DataInApp objDataInApp = GetDataInAppWithInAppID(args.purchasedProduct.definition.id);
			objDataInApp.Purchase(); // make buy
			ManagerMessage.Message("ManagerPurchase - ProcessPurchase - Purchased: " + args.purchasedProduct.definition.id);

			if (CallBack_ProductPurchased != null)
			{
				CallBack_ProductPurchased(objDataInApp.inAppProduct);
			}
		}
		else
		{
			ManagerMessage.Error("ManagerPurchase - ProcessPurchase - Product not found");

			if (CallBack_OnPurchaseFailed != null)
			{
				CallBack_OnPurchaseFailed(InAppProduct.NONE, PurchaseFailureReason.ProductUnavailable.ToString());
			}
		}

		// Complete tells Unity IAP the transaction is finished, so it is not delivered again on
		// the next launch.
		return PurchaseProcessingResult.Complete;
	}
	
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		ManagerMessage.Error(string.Format("ManagerPurchase - OnPurchaseFailed - Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		
		if (CallBack_OnPurchaseFailed != null)
		{
			// Products with no local entry are reported as NONE.
			DataInApp objDataInApp = GetDataInAppWithInAppID(product.definition.id);
			
			if(objDataInApp != null)
			{
				CallBack_OnPurchaseFailed(objDataInApp.inAppProduct, failureReason.ToString());
			}
			else
			{
				CallBack_OnPurchaseFailed(InAppProduct.NONE, failureReason.ToString());
			}
		}
	}
	
	private ProductType ProductTypeConvertor(InAppType productType)
	{
		// Any type other than Consumable or NonConsumable maps to Subscription.
		switch (productType)
		{
			case InAppType.Consumable:
				return ProductType.Consumable;
			case InAppType.NonConsumable:
				return ProductType.NonConsumable;
			default:
				break;
		}
		
		return ProductType.Subscription;
	}

	public DataInApp GetDataInApp(InAppProduct inAppProduct)
	{
		// Linear search that returns the first matching entry, or null.
		for (int i = 0; i < arrayDataInApps.Count; i++)
		{
			if (arrayDataInApps [i].inAppProduct == inAppProduct)
			{
				return arrayDataInApps [i];
			}
		}
		
		return null;
	}
	
	public DataInApp GetDataInAppWithInAppID(string inAppID)
	{
		for (int i = 0; i < arrayDataInApps.Count; i++)
		{
			// Compares against each entry's attribute ID, so every entry's enum member needs an
			// InAppValue attribute.
			if (InAppValue.GetInApp(arrayDataInApps [i].inAppProduct).InAppID == inAppID)
			{
				return arrayDataInApps [i];
			}
		}
		
		return null;
	}
	
	#endregion My_Funcs
}
