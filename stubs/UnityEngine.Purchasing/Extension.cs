// Stand-in for the engine's in-app purchasing service (the store, billing): the extension namespace, where store modules plug in.
namespace UnityEngine.Purchasing.Extension {
	public interface IPurchasingModule {
	}
}
