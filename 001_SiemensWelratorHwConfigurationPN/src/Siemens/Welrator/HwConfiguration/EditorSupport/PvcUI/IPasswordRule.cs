namespace Siemens.Welrator.HwConfiguration.EditorSupport.PvcUI
{
    /// <summary>
    /// One check of a password entered in a dialog: if Validate returns false, ErrorMessageId holds
    /// the id of the text to show.
    /// </summary>
    public interface IPasswordRule
    {
        string ErrorMessageId { get; }

        /// <summary>The text that tells what the rule asks of a password (shown when it is broken).</summary>
        Siemens.Automation.Basics.MultiLanguageString ErrorDescription { get; }

        bool Validate();
    }
}
