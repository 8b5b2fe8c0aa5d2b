// Stands in for Windows Runtime namespaces that NoteBook.cs only imports and never uses; a
// namespace exists only through a type in it.
namespace Windows.Graphics.Imaging
{
    internal static class NamespaceMarker
    {
    }
}

namespace Windows.Networking.Connectivity
{
    internal static class NamespaceMarker
    {
    }
}

namespace Windows.UI.Xaml.Media
{
    internal static class NamespaceMarker
    {
    }
}
