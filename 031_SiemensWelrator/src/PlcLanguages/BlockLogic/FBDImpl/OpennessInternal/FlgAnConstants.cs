namespace Siemens.Welrator.PlcLanguages.BlockLogic.FBDImpl.OpennessInternal
{
    /// <summary>
    /// Type texts of the FBD exchange model's template types.
    /// </summary>
    internal static class FlgAnConstants
    {
        /// <summary>
        /// The type text of an automatic template type (the text the ladder text export writes for one).
        /// </summary>
        public const string FLG_AN_AUTOTEMPL = "AUTO";
    }
}
