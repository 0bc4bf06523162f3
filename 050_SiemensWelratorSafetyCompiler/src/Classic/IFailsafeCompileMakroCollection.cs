using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// Every available macro for a failsafe cpu
    /// </summary>
    internal interface IFailsafeCompileMakroCollection
    {
        /// <summary>
        /// Initialize the collection of sequences
        /// </summary>
        /// <param name="knowHow">knowhow</param>
        /// <returns>success</returns>
        bool Init(ILibraryKnowHow knowHow, IBlockService blockService, IFeedbackContext feedback, IFCpu parentProj);

        /// <summary>
        /// Get the sequence for an instruction
        /// </summary>
        /// <param name="id">Id of the instruction</param>
        /// <param name="functionSet">Functionset (fast/safe)</param>
        /// <returns>sequence</returns>
        IFailsafeCompileMakro Get(string id, string functionSet);

        /// <summary>
        /// Get the sequence for an instruction
        /// </summary>
        /// <param name="instructionName">name of the instruction</param>
        /// <param name="id">Id of the instruction</param>
        /// <param name="functionSet">Functionset (fast/safe)</param>
        /// <returns>sequence</returns>
        IFailsafeCompileMakro Get(string instructionName, string id, string functionSet);

        /// <summary>
        /// Get the sequence for an instruction
        /// </summary>
        /// <param name="instructionName">name of the instruction</param>
        /// <param name="srcType">source type of the instruction</param>
        /// <param name="destType">destination type of the instruction</param>
        /// <param name="ov">overflow handling</param>
        /// <param name="connectedCoil">whether a coil is connected</param>
        /// <param name="functionSet">Functionset (fast/safe)</param>
        /// <returns>sequence</returns>
        IFailsafeCompileMakro Get(string instructionName, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass srcType,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass destType,
            bool ov, bool connectedCoil, string functionSet);

        /// <summary>
        /// Determines whether the collection is initialized
        /// </summary>
        /// <param name="cpu">Cpu to which the collection belongs</param>
        /// <returns>whether the collection is initialized</returns>
        bool IsInitialized(IFCpu cpu);

    }
}
