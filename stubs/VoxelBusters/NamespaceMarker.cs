// Stands in for VoxelBusters.CoreLibrary: the game only imports the namespace, so it holds no API.
namespace VoxelBusters.CoreLibrary
{
    internal static class NamespaceMarker
    {
    }
}
