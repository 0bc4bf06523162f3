namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// The texts of a supervision (its alarm texts), filled by the Openness import.
    /// </summary>
    public interface ITextContainer
    {
        /// <summary>The text object (its text in each language).</summary>
        Siemens.Automation.ObjectFrame.ICoreText CoreText { get; }
    }
}
