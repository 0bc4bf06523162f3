using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Make
{
    /// <summary>
    /// The attribute stands before the XML summary, so the summary is not directly above the enum;
    /// keep it there if it should reach the generated docs. Values are byte-sized and ordered
    /// First, Final, Single, NoCompile, CompileDone.
    /// </summary>
    [PublicUse]
    /// <summary>
    /// Type of call to make for iecpl source.
    /// </summary>
    public enum IecplCompilePhase : byte
    {
        /// <summary>
        /// Call the first make phase als a prepare call. Generation of e.g. DB, AKT step
        /// </summary>
        First, // First make pass, prepare
        /// <summary>
        /// Do the real compilation...
        /// </summary>
        Final, // Final make pass, compile
        /// <summary>
        /// Use Single when you make in a single pass.
        /// </summary>
        Single,  // single pass for single blocks (SDT?)
        /// <summary>
        /// No compilation, just make internal files (like FAC files). Or the block compiles only in the first phase. Like AKTs.
        /// </summary>
        NoCompile, // No compilation, just make internal files (like FAC files)
        /// <summary>
        /// Compilation done and Syslib is done
        /// </summary>
        CompileDone, // Compilation was already done before (syslib compilation).
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Make = 5,
        MakeAll = 6,
        // The single-phase compile controller's phases (MCode only, or IECPL and MCode): the single pass, as the
        // compile controller accepts only First to CompileDone.
        MCode = Single,
        Both = Single,
        // The safety compile filters' phases: plain sources, coded blocks, compile disabled (values follow).
        Plain = 9,
        Coded = 10,
        Disabled = 11,
    }
}
