namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic
{
    /// <summary>
    /// Names of this part's ACFs that several places use.
    /// </summary>
    internal static class XddIDs
    {
        public const string AcfET200SPHA = "AcfET200SPHA";
    }
}
