// Stand-in for Unity IAP's Product (UnityEngine.Purchasing): the receipt and the price the backend's receipt
// validation reads. Partial: the IAP stand-in adds what the store calls.
namespace UnityEngine.Purchasing
{
	public partial class Product
	{
		public string receipt { get; set; }
		public ProductMetadata metadata { get; set; }
	}

	public partial class ProductMetadata
	{
		public string isoCurrencyCode { get; set; }
		public decimal localizedPrice { get; set; }
	}
}
