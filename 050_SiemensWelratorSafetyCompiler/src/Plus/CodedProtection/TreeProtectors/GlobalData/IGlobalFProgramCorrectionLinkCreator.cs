using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    /// <summary>
    /// The IGlobalCorrectionLinkCreator creates a global correction link.
    /// It wires/protects all global variables and jump labels calls using global correction.
    /// </summary>
    internal interface IGlobalFProgramCorrectionLinkCreator
    {
        /// <summary>
        /// Maps the correction block to needed location, we expect that a correction block with a given name was added to the plain-fprogram.
        /// Therefore this method needs to actually tamper with the FB which corresponds the plain-fprogram.
        /// </summary>
        /// <param name="correctionLink">The global correction link which holds the corresponding name of the correction block</param>
        void MapCorrectionBlock(IGlobalFProgramJumpLabelCorrectionLink correctionLink);
    }
}
