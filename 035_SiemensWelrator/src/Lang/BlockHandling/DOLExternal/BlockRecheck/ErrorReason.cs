namespace Siemens.Welrator.Lang.BlockHandling.DOLExternal.BlockRecheck
{
    /// <summary>
    /// Why the recheck of a statement-list statement failed.
    /// </summary>
    public enum ErrorReason
    {
        SyntaxError,
        UnexpectedInputEnd,
        UnexpectedDeleted,
        OperationNotAllowedFor,
        InvalidLabelJump,
        InvalidLabelTarget,
        NoOperandCreatable,
        OperandCreatedWithError,
        NoIdbCreateable,
        IDBCreatedWithError
    }
}
