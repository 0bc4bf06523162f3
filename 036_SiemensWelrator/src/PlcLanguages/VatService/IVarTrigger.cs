namespace Siemens.Welrator.PlcLanguages.VatService
{
    /// <summary>
    /// Numeric values are explicit, so stored or exchanged trigger numbers keep their meaning if
    /// members are added.
    /// </summary>
    public enum PreDefinedTrigger
    {
        Undef = 0,
        Now = 1,
        Smart = 2,

        /// <summary>
        /// Begin, End and Stop come in a cyclic group and a once group.
        /// </summary>
        BeginCyclic = 3,
        EndCyclic = 4,
        StopCyclic = 5,

        BeginOnce = 6,
        EndOnce = 7,
        StopOnce = 8,

        /// <summary>
        /// Marks a trigger that is not one of the predefined ones.
        /// </summary>
        UserDefined = 9
    }

    public interface IVarTrigger
    {
        string Name { get; }
        bool PreDefined { get; }
        PreDefinedTrigger Trigger { get; }
        bool Cyclic { get; }
    }
}
