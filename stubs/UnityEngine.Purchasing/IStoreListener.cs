// Stand-in for the store's listener: what the store tells the game about a purchase.
namespace UnityEngine.Purchasing
{
	public interface IStoreListener
	{
		void ProcessPurchase(string productId);

		void OnPurchaseFailed(string productId, string reason);
	}
}
