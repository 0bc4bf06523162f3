namespace Siemens.Welrator.HwConfiguration.PNFunctions._MetaData
{
    /// <summary>
    /// The feedback categories the functions report their messages under.
    /// </summary>
    internal static class Features
    {
        internal const string PNFunctionsPortFeedback = "PNFunctionsPortFeedback";

        internal const string PnFunctionsInterfaceSubmodulesFeedback = "PnFunctionsInterfaceSubmodulesFeedback";
    }
}
