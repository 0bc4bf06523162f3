namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeScope
{
    /// <summary>
    /// Make scope not applicable for single block compile: Preparatory Mds Files, Read mode, Online Diff Mode.
    /// </summary>
    public enum ParallelMakeScope
    {
        /// <summary>
        /// Undef is zero, so it is the default value of an uninitialized scope.
        /// </summary>
        Undef = 0,
        Blocks = 1,
        Units = 2,
        Plc = 3,
        // Members the PLC languages name that this copy lacked: the controller scope is Plc (a selected controller gives it)
        // and an empty selection's scope is Undef, as the selection determines them.
        Controller = Plc,
        None = Undef,
        Nothing = Undef,
    }
}
