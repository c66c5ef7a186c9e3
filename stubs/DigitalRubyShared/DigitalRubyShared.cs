// Stand-in for the DigitalRubyShared gesture library: only its namespace, which HotDogStep5 imports.
namespace DigitalRubyShared
{
    internal static class NamespaceMarker
    {
    }
}
