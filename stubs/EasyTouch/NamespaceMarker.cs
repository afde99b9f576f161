// Stands in for EasyTouch (HedgehogTeam.EasyTouch): the game only imports the namespace, so it holds no API.
namespace HedgehogTeam.EasyTouch
{
    internal static class NamespaceMarker
    {
    }
}
