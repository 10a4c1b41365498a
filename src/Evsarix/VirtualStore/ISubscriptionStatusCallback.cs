/*
 * Declares a one-method callback for subscription checks, which delivers a list of product
 * packages together with a VirtualStoreException. The attribute names its Unity handler and
 * platform proxy classes.
 */
using System.Collections.Generic;
namespace Evsarix.VirtualStore {
	[EvsarixInterface(
		UnityHandlerClass = "Evsarix.VirtualStore.VirtualStoreUnityMessageHandler",
		AndroidProxyClass = "evsarix.unity.androidbridge.virtualstore.SubscriptionStatusCallbackProxy",
		IosProxyClass = "EvsarixUnitySubscriptionStatusCallbackProxy"
	)]
	public interface ISubscriptionStatusCallback: IEvsarixCallback {
		void OnSubscriptionCheck(List<ProductPackage> productPackages, VirtualStoreException exception);
	}
}
