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
        NameNotUnique
    }
}
