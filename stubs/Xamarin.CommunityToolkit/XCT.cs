// Stand-in for Xamarin.CommunityToolkit's initializer: nothing on this platform needs setting up.
namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        public static void Init() { }
    }
}
