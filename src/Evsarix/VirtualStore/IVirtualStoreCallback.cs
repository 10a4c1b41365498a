/*
 * Declares the callback for product and product-package queries, each delivering a list paired
 * with a VirtualStoreException. The attribute names the same Unity handler as the other store
 * callbacks, plus per-platform proxies.
 */
using System.Collections.Generic;
namespace Evsarix.VirtualStore {
	[EvsarixInterface(
		UnityHandlerClass = "Evsarix.VirtualStore.VirtualStoreUnityMessageHandler",
		AndroidProxyClass = "evsarix.unity.androidbridge.virtualstore.VirtualStoreCallbackProxy",
		IosProxyClass = "EvsarixUnityVirtualStoreCallbackProxy"
	)]
	public interface IVirtualStoreCallback: IEvsarixCallback {
		void OnProductsQuery(List<Product> products, VirtualStoreException exception);
		void OnProductPackagesQuery(List<ProductPackage> productPackages, VirtualStoreException exception);
	}
}
