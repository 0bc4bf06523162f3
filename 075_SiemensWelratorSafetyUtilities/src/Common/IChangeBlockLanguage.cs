namespace Siemens.Welrator.Safety.Utilities.Common
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Model.Blocks;

    /// <summary>
    /// Interface for changing the language of a safety or standard block
    /// </summary>
    public interface IChangeBlockLanguage
    {
        /// <summary>
        /// Changes the language of a standard or safety block
        /// </summary>
        /// <param name="block">the block</param>
        /// <param name="lang">the language</param>
        /// <param name="subtypeSafety">whether or not to use the safety subtype</param>
        /// <returns>whether the language was changed successfully</returns>
        bool ChangeLanguage(ICoreObject block, ProgrammingLanguage lang, bool subtypeSafety);
    }
}
