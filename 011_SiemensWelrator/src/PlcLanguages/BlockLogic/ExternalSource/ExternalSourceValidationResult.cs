namespace Siemens.Welrator.PlcLanguages.BlockLogic.ExternalSource
{
    /// <summary>
    /// Outcome of checking an external source name.
    /// </summary>
    internal enum ExternalSourceValidationResult
    {
        IsValid,
        NoLegalNameFormat,
        Empty,
        ContainInvalidCharacter,
        TooLong,
        NameNotUnique,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Successful = IsValid,
        Valid = IsValid,
    }
}
