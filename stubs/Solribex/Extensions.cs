// Stand-in for the maker's Solribex.Extensions namespace, which can't be had: the use cases only import it,
// so it just has to exist.
namespace Solribex.Extensions
{
    public static class ObjectExtensions;
}
