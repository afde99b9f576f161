// Stands in for the MelneVio platform and security SDK (MelneVio.PlatForm, MelneVio.Security): the game only imports the namespaces, so they hold no API.
namespace MelneVio.PlatForm
{
    internal static class NamespaceMarker
    {
    }
}

namespace MelneVio.Security
{
    internal static class NamespaceMarker
    {
    }
}
