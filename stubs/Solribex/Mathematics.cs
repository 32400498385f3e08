// Stand-in for the maker's Solribex.Mathematics library, which can't be had: units as small value types.
namespace Solribex.Mathematics.Model.Dimensions.Area
{
    public readonly record struct Hectare(double Value)
    {
        public double Valor => Value;
    }
}
