namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DPPA
{
    /// <summary>
    /// Names the ACFs of this part share: the attributes.
    /// </summary>
    internal static class XddCommonConstants
    {
        internal static class Attributes
        {
            /// <summary>Whether an interface is the redundant one of a redundant pair.</summary>
            public const string IsRedundantInterface = "IsRedundantInterface";
        }
    }
}
