/*
 * Holds the outcome of validating a name: whether it is acceptable and an error message, each
 * stored exactly as passed.
 */
namespace Siemens.Welrator.Lang.Documents.DOLInternal.Editor.Rename
{
    public class EditorNameValidationResult
    {
        public bool IsValid { get; }
        /// <summary>
        /// Set independently of IsValid; the constructor does not tie a message to an invalid
        /// result.
        /// </summary>
        public string ErrorMessage { get; }

        public EditorNameValidationResult(bool isValid, string errorMessage)
        {
            IsValid = isValid;
            ErrorMessage = errorMessage;
        }
    }
}
