// Stand-in for the maker's Solribex.Mathematics library, which can't be had: units and the time of day as small value types.
using Solribex.Mathematics.Model.Dimensions.Time;

namespace Solribex.Mathematics.Model.Dimensions.Area
{
    public readonly record struct Hectare(double Value)
    {
        public double Valor => Value;
    }
}

namespace Solribex.Mathematics.Model.Dimensions.Length
{
    public readonly record struct Metre(double Value);
}

namespace Solribex.Mathematics.Model.Dimensions.Power
{
    public readonly record struct Horsepower(double Value);
}

namespace Solribex.Mathematics.Model.Dimensions.Speed
{
    public readonly record struct KilometrePerHour(double Value);
}

namespace Solribex.Mathematics.Model.Dimensions.Time
{
    public readonly record struct Hour(double Value);

    public readonly record struct Second(double Value);

    public readonly record struct Millisecond(double Value)
    {
        public Hour ToHour() => new(Value / 3_600_000);
    }
}

namespace Solribex.Mathematics.Model.TimeDate
{
    /// <summary>A time of the day, as the time elapsed since midnight.</summary>
    public readonly record struct TimeOfDay(Millisecond TotalMilliseconds)
    {
        public static TimeOfDay FromTimeElapsedFromMidnight(Hour elapsed) => new(new Millisecond(elapsed.Value * 3_600_000));
    }
}
