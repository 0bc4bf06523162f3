using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Compiling part of classic MDD information.
    /// </summary>
    public interface IMDDClassicServiceCompile: IMDDServiceCompile
    {
        /// <summary>
        /// Gets a value indicating whether this <see cref="IMDDClassicServiceCompile" /> supports block privacy.
        /// </summary>
        /// <value><c>true</c> if [block privacy support]; otherwise, <c>false</c>.</value>
        bool BlockPrivacySupport { get; }

    }
} 
