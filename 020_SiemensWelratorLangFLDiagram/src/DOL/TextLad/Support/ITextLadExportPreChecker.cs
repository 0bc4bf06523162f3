namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Support
{
    /// <summary>
    /// Run this before export so that networks which cannot be exported are rejected.
    /// </summary>
    public interface ITextLadExportPreChecker
    {
        /// <summary>
        /// True if the given network is valid for text lad export
        /// </summary>
        bool CheckIfSelectedNetworkIsValidForExport();
    }
}
