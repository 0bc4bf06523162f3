using System.Linq;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// Data of one organisation block within a runtime group.
    /// </summary>
    interface IFobFSignatureCalculationDataProvider : IFSignatureCalculationDataProvider
    {
        /// <summary>
        /// From F_FCombn, F_DOmbn folder
        /// </summary>
        IOrderedEnumerable<IFEFSignatureCalculationDataProvider> GetCodeBlocksBottomUp(); // Call is expensive - do not call to often

        /// <summary>
        /// From F_FDBn, F_DDBn folder
        /// </summary>
        IOrderedEnumerable<IFEFSignatureCalculationDataProvider> GetDataBlocksBottomUp(); // Call is expensive - do not call to often


        /// <summary>
        /// Runtime class, example "Cyclic Interrupt"
        /// </summary>
        string EventClass { get; }

        /// <summary>
        /// CycleTime must be <= phase shift and cycle time <= processing time.
        /// </summary>
        int CycleTime { get; }

        /// <summary>
        /// PhaseShift must be <= cycle time.
        /// </summary>
        int PhaseShift { get; }

        /// <summary>
        /// Runtime priority of the organisation block.
        /// </summary>
        int Priority { get; }
    }
}
