/*
 * A cut-point context group for a jump, with its direction and its plain and correction label
 * names.
 */
using Siemens.Welrator.Safety.Interface.DataContracts;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    internal interface IJumpGlobalContextGroup : ICutPointContextGroup
    {
        JumpLabelDirection Direction { get; }
        string PlainLabelName { get; }
        string CorrectionLabelName { get; }

        /// <summary>
        /// Try pattern: the correction value is given through the out parameter, and the boolean
        /// result reports whether there is one.
        /// </summary>
        bool TryJumpBSignatureCorrection(out long jumpBSignatureCorrectionValue);
    }
}
