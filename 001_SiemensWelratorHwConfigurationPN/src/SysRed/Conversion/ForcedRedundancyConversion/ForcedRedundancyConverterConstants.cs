/*
 * Holds two string keys for the forced redundancy conversion: a message service request name and a
 * logging hint that names the attribute being added.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Conversion.ForcedRedundancyConversion
{
    internal static class ForcedRedundancyConverterConstants
    {
        // MessageService Api messages
        public const string s_ForcedRedundancyRequest = "ForcedRedundancyRequest";

        // constant for logging attribut
        public const string s_AddForcedRedundancyAttributeHint = "AddPnIoForcedRedundancyLevelAttributeToAcfDecentralSystemRedundancy";
    }
}
