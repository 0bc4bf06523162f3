namespace Siemens.Welrator.Lang.FLDiagram.UnitCompiler
{
    /// <summary>
    /// The feedback service the LAD/FBD unit compiler logs its messages to.
    /// </summary>
    internal static class FeedbackImplementationDetails
    {
        public const string FeedbackBlocklogic = "FeedbackBlocklogic";
    }
}
