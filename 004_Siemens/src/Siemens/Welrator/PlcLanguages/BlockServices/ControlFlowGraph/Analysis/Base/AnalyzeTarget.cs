namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base
{
    internal enum AnalyzeTarget
    {
        /// <summary>
        /// Undef is the zero value, so an unset target reads as Undef.
        /// </summary>
        Undef,
        Plus,
        Classic300,
        Classic400,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Fld = 4,
        Stl = 5,
    }
}
