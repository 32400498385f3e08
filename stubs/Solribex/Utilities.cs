// Stand-in for the maker's Solribex.Utilities, which can't be had: the use cases only import it, so it just has to exist.
namespace Solribex.Utilities
{
    public static class Utilities;
}
