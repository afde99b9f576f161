// Stands in for JsonFx.Json: the game only imports the namespace, so it holds no API.
namespace JsonFx.Json
{
    internal static class NamespaceMarker
    {
    }
}
