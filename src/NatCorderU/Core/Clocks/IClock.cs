/*
 * Contract for any source of a current timestamp, read as a long.
 */
namespace NatCorderU.Core.Clocks
{
    public interface IClock
    {
        long CurrentTimestamp { get; }
    }
}
