// Stand-in for the maker's _Extensions and Solribex.Extensions namespaces, which can't be had: the use cases only import them,
// so they just have to exist.
namespace _Extensions
{
    public static class Extensions;
}

namespace Solribex.Extensions
{
    public static class ObjectExtensions;
}
