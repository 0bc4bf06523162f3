using System.Security;

namespace Siemens.Welrator.HwConfiguration.EditorSupport.PvcUI
{
    /// <summary>
    /// A password rule that checks a password given to it (rather than the one entered in a dialog).
    /// </summary>
    public interface IPasswordValidator
    {
        /// <summary>Whether the password keeps the rule.</summary>
        bool Validate(SecureString password);
    }
}
