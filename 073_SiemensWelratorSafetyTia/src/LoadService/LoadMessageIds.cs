/*
 * String constants for load message ids. Each value equals its constant's name, so renaming a
 * constant leaves the id unchanged.
 */
namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal static class LoadMessageIds
    {
        public const string AllSafetyBlocks = "AllSafetyBlocks";
        public const string NormalDownload = "NormalDownload";
        public const string SelectiveDownload = "SelectiveDownload";
        public const string NormalDownloadPlusFastCommissioning = "NormalDownloadPlusFastCommissioning";
        public const string NormalDownloadPlusConsistentCommissioning = "NormalDownloadPlusConsistentCommissioning";
        public const string NormalDownloadPlus = "NormalDownloadPlus";
    }
}
