/*
 * Enumerates the three kinds of product the virtual store distinguishes.
 */
namespace Evsarix.VirtualStore {
	public enum ProductType {
		Consumable, NonConsumable, Subscription
	}
}
