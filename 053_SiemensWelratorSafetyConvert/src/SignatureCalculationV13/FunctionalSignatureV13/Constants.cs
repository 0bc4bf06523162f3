/*
 * Holds fixed names, format templates, marker values and an error message used by the V13
 * functional signature calculation. Because these are const, their values are compiled into each
 * place that uses them.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    static class Constants
    {
        #region constant strings and format string definitions
        public const string GlobalReferenceContainerName = "GlobalReferences";
        public const string FProgramSystemBlocksContainerName = "FProg_SystemBlocks";
        public const string FProgramIoWiringsContainerName = "FProg_IoWirings";
        public const string RuntimegroupSystemBlocksContainerName = "Rtg_SystemBlocks";
        public const string FProgramElementName = "FProgram";

        /// <summary>
        /// These are composite format templates. With arguments A, B and C,
        /// FSignaturePartIdentifierTemplate yields "A_B_C", and DedicatedReferenceNameTemplate with
        /// X yields "Ref_X".
        /// </summary>
        public const string DedicatedReferenceNameTemplate = "Ref_{0}";
        public const string ImpactObjectNameTemplate = "Imp_{0}";
        public const string FSignaturePartIdentifierTemplate = "{0}_{1}_{2}";
        public const string FullyQualifiedReferenceObjectIdentifierTemplate = "{0}_{1}";
        public const string MacroFETypeNameTemplate = "{0}_{1}_{2}_{3}";
        public const string CallParameterSignatureNameSuffixTemplate = "{0}_{1}";

        public const string EndLabelName = "BlockEndAE4711BC0C414F09A05BE5FA909BEF9B";
        public const string StartLabelName = "BlockStartAE4711BC0C414F09A05BE5FA909BEF9B";
        #endregion

        /// <summary>
        /// The negated and failsafe markers share one value, and the non-negated and non-failsafe
        /// markers share 1. A value on its own therefore does not show which property it encodes.
        /// </summary>
        public const uint NegatedValue = 0xbe21;
        public const uint NotNegatedValue = 0x1;
        public const uint FailsafeValue = 0xbe21;
        public const uint NotFailsafeValue = 0x1;

        #region message definition
        public const string DedicatedPurposePlainErrorMessage = "This is a plain calculator only!";
        #endregion
    }
}
