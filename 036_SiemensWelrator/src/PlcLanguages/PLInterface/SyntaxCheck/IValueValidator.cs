using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.PLInterface.SyntaxCheck
{
    /// <summary>
    /// Checks a value string against the expected type.
    /// </summary>
    public interface IValueValidator
    {
        /// <summary>
        /// splErrorInfo is set when the result is Error or Warning.
        /// </summary>
        ValueIsValid IsValid(string valueToValidate, TypeClass elementaryDatatype, TypeClass expectedType, out ErrorInfo? splErrorInfo);
    }

    public enum ValueIsValid
    {
        /// <summary>
        /// Valid is 0 so a default value means the value passed.
        /// </summary>
        Valid = 0,
        Error = 1,
        Warning = 2,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        NotValid = 3,
        ValidWithWarning = 4,
    }
}
