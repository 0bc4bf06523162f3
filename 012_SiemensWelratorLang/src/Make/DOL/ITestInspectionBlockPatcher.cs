using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;


namespace Siemens.Welrator.Lang.Make.DOL
{
    /// <summary>
    /// Patches the inspection bloc (which is part of every compilation unit including the AKR process image block)
    /// as it has to support the KHP56 testing. (HW 624452)
    /// </summary>
    internal interface ITestInspectionBlockPatcher
    {
        /// <summary>
        /// The flag defaults to true when no argument is given.
        /// </summary>
        void SetIsSupportedKHPVersion(bool isSupported = true);
        bool CheckInstructionIdent(IInstruction instructionIdent, IdentCheckResult chkResult);
    }
}
