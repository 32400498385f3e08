// Stand-in for the maker's _Extensions namespace, which can't be had: the use cases only import it, so it just has to exist.
namespace _Extensions
{
    public static class Extensions;
}
