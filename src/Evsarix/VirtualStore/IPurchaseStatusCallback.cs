/*
 * Declares the callback for purchase, deferral and restore outcomes of product packages. The
 * attribute ties it to a Unity message handler and to named Android and iOS proxy classes.
 */
using System.Collections.Generic;
namespace Evsarix.VirtualStore {
	[EvsarixInterface(
		UnityHandlerClass = "Evsarix.VirtualStore.VirtualStoreUnityMessageHandler",
		AndroidProxyClass = "evsarix.unity.androidbridge.virtualstore.PurchaseStatusCallbackCallbackProxy",
		IosProxyClass = "EvsarixUnityPurchaseStatusCallbackProxy"
	)]
	public interface IPurchaseStatusCallback: IEvsarixCallback {
		void OnProductPackagePurchase(ProductPackage productPackage, VirtualStoreException exception);
		void OnProductPackageDefer(ProductPackage productPackage, VirtualStoreException exception) ;
		/// <summary>
		/// Restore hands back a list of packages, unlike the single-package purchase and defer
		/// calls.
		/// </summary>
		void OnProductPackageRestore(List<ProductPackage> productPackages, VirtualStoreException exception) ;
	}
}
