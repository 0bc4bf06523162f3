/*
 * Result for one propagation trap: four long values, an int value and the trap itself.
 */
namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Interfaces
{
    public interface IPropagationTrapResult
    {
        long Ew { get; set; }
        long DCount { get; set; }
        long Bi { get; set; }
        long Bi2 { get; set; }

        int Value { get; set; }

        IPropagationTrap Trap { get; set; }
    }
}
