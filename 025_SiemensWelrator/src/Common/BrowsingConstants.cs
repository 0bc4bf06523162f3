/*
 * Shared browsing constants: a not-found index and a default page size.
 */
namespace Siemens.Welrator.Common
{
    public static class BrowsingConstants
    {
        /// <summary>
        /// Equals the -1 that IMemberStructureDataContainer.IndexOf returns for a member it does
        /// not hold.
        /// </summary>
        public const int MemberNotFoundIndex = -1;
        public const int DefaultPageSize = 40;
    }
}
