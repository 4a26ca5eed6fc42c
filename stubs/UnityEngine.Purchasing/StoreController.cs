// Billing stand-in for the app store: no payment can be made here, so every purchase is answered
// unpaid. Only a test's own call to PayForTests makes it answer paid.
namespace UnityEngine.Purchasing
{
	public class StoreController
	{
		static bool paid;
		IStoreListener listener;

		public StoreController(IStoreListener listener)
		{
			this.listener = listener;
		}

		public static void PayForTests(bool pays)
		{
			paid = pays;
		}

		public void InitiatePurchase(string productId)
		{
			if (paid) {
				listener.ProcessPurchase(productId);
			} else {
				listener.OnPurchaseFailed(productId, "unpaid");
			}
		}
	}
}
