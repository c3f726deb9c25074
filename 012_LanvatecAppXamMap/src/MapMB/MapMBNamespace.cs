// Declares Lanvatec.AppXam.MapMB, which the app imports without using a type from it; a namespace with no type is not emitted.
namespace Lanvatec.AppXam.MapMB
{
    internal static class MapMBNamespace
    {
    }
}
