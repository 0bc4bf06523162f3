namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic
{
    /// <summary>
    /// How an editor shows a block in comparison: against an offline block or against the block
    /// in the device (IECPLCompareSync sets it by the kind of the compared block).
    /// </summary>
    public enum EditorCompareMode
    {
        CompareOffline,
        CompareOnline
    }
}
