/*
 * Exposes a linker-preserved method that runs the community toolkit's XCT initialization.
 */
namespace Xamarin.CommunityToolkit.Initializer
{
    [global::Android.Runtime.Preserve()]
    internal sealed class XCTInitCaller
    {
        public void CallInit() => global::Xamarin.CommunityToolkit.Helpers.XCT.Init();
    }
}
