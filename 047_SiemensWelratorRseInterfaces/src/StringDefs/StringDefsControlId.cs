/*
 * Identifier strings for the RSE dialog control and its top header.
 */
namespace Siemens.Welrator.Rse.Interfaces.StringDefs
{
    public static class StringDefsControlId
    {
        public const string cDialog = "RseDialog";
        public const string cTopHeader = "sec_RseTopHeader";
    }
}
