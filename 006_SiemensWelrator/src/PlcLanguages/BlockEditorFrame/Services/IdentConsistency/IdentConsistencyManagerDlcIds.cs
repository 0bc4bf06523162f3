namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.IdentConsistency
{
    /// <summary>
    /// The id the ident consistency manager DLC is registered under (the one DlcIds gives IdentConsistencyManager).
    /// </summary>
    internal static class IdentConsistencyManagerDlcIds
    {
        public const string Id = "Siemens.Simatic.PlcLanguages.BlockEditorFrame.Services.IdentConsistency.IdentConsistencyManager";
    }
}
