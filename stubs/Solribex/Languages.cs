// Stand-in for the maker's Solribex.Domain.Model.Languages, which can't be had: the use cases only import it, so it just has to exist.
namespace Solribex.Domain.Model.Languages
{
    public static class Language;
}
