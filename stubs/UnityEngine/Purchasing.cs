// Stand-in for Unity IAP's product types (UnityEngine.Purchasing): what a store tells of a product.
namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }

	public class ProductMetadata
	{
		public ProductMetadata(string priceString, string title)
		{
			localizedPriceString = priceString;
			localizedTitle = title;
		}

		public string localizedPriceString { get; private set; }

		public string localizedTitle { get; private set; }
	}
}
