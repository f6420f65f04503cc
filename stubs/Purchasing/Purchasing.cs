// Stand-in for Unity IAP (UnityEngine.Purchasing) and its codeless IAPButton, with the fields the project
// added to its own copy of IAPButton (amount, amountCharge, chargeCC): not a store. A click on an
// IAPButton asks the store, which answers unpaid: the button's onPurchaseFailed gets PaymentDeclined
// (ProductUnavailable for a product outside the catalog). Only a test's own call,
// IAPButton.IAPButtonStoreManager.Instance.Pay(productId), lets the next purchase of that product
// complete (onPurchaseComplete, with a receipt of the stand-in's own).
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
	// Only named as the types of fields the scripts never use.
	public interface IStoreController
	{
	}

	public interface IExtensionProvider
	{
	}

	public enum PurchaseFailureReason
	{
		ProductUnavailable,
		PaymentDeclined
	}

	public class ProductDefinition
	{
		internal ProductDefinition(string id)
		{
			this.id = id;
		}

		public string id { get; }
	}

	// The store gives no localized details: empty texts and a zero price.
	public class ProductMetadata
	{
		public string localizedTitle { get; } = "";
		public decimal localizedPrice { get; }
		public string localizedPriceString { get; } = "";
		public string localizedDescription { get; } = "";
	}

	public class Product
	{
		internal Product(string id, string receipt)
		{
			definition = new ProductDefinition(id);
			this.receipt = receipt;
		}

		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; } = new ProductMetadata();
		public string receipt { get; }
	}

	public class IAPButton : MonoBehaviour
	{
		public class OnPurchaseCompletedEvent : UnityEvent<Product>
		{
		}

		public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason>
		{
		}

		public string productId;
		public Text titleText;
		public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
		public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();
		// The project's own fields: the coins the offer gives, its price and the price's currency.
		public double amount;
		public double amountCharge;
		public string chargeCC;

		// The button's own click starts the purchase.
		private void Start()
		{
			GetComponent<Button>().onClick.AddListener(PurchaseProduct);
		}

		public void PurchaseProduct()
		{
			IAPButtonStoreManager.Instance.Purchase(this);
		}

		public class IAPButtonStoreManager
		{
			private static IAPButtonStoreManager instance;
			private readonly HashSet<string> paid = new HashSet<string>();
			private int receipts;

			public static IAPButtonStoreManager Instance
			{
				get { return instance ?? (instance = new IAPButtonStoreManager()); }
			}

			// Stand-in only: the product ids the store sells; empty until a host or test adds some.
			public HashSet<string> Catalog { get; } = new HashSet<string>();

			public bool HasProductInCatalog(string productID)
			{
				return Catalog.Contains(productID);
			}

			// Stand-in only: a test pays for the next purchase of the product.
			public void Pay(string productId)
			{
				paid.Add(productId);
			}

			// Stand-in only: an empty catalog and nothing paid.
			public static void Reset()
			{
				instance = null;
			}

			internal void Purchase(IAPButton button)
			{
				string id = button.productId;
				if (!Catalog.Contains(id))
				{
					button.onPurchaseFailed.Invoke(new Product(id, null), PurchaseFailureReason.ProductUnavailable);
				}
				else if (!paid.Remove(id))
				{
					button.onPurchaseFailed.Invoke(new Product(id, null), PurchaseFailureReason.PaymentDeclined);
				}
				else
				{
					receipts++;
					button.onPurchaseComplete.Invoke(new Product(id, "stand-in receipt " + receipts + " for " + id));
				}
			}
		}
	}
}
