namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    /// <summary>
    /// None is the default value and means opening succeeded; every other value names the step that
    /// failed.
    /// </summary>
    internal enum OpenBlockError
    {
        None,
        ControllerTargetMissing,
        ControllerTargetNotResolvable,
        ContainingBlockMissing,
        ContainingBlockNotResolvable,
        OperandNotResolvable,
        CalledBlockNotResolvable,
        StepNumberIsNotNumeric,
        ContainingBlockHasUnsupportedLanguage,
        ContainingBlockNotOpenable,
        OperandMissing,
        WriteAccessNotResolvable,
        InstanceDBNotResolvable,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        NoError = 13,
    }
}
