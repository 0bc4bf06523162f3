namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Constants of the compile result view: the sort id a message's location navigator gets.
    /// </summary>
    public static class ResultViewConstants
    {
        /// <summary>
        /// Sort ids of the compile result view. StatementListSegment is 1, the sort id that
        /// ForegroundSimaticPlusBlockCompilerBase.GetLocationNavigator passes in the same place.
        /// </summary>
        public enum CompileResultView
        {
            StatementListSegment = 1,
        }
    }
}
