namespace TorlaRa{
	/// <summary>
	/// Implemented by the screen that calls AndroidInAppPurchases.PurchaseItem; told of each
	/// purchase as it is consumed.
	/// </summary>
	public interface IinAppPurchaseEvents {
		void PurchaseSuccessful(string sku);
	}
}
