// Declares Lanvatec.AppXam.Core.Helpers, which the app imports without using a type from it; a namespace with no type is not emitted.
namespace Lanvatec.AppXam.Core.Helpers
{
    internal static class HelpersNamespace
    {
    }
}
