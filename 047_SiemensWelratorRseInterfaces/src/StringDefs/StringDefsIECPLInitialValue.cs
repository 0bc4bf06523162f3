/*
 * Default header family and author values, under the same constant names as the keys in
 * StringDefsIECPLInitialValueIds.
 */
namespace Siemens.Welrator.Rse.Interfaces.StringDefs
{
    public static class StringDefsIECPLInitialValue
    {
        /// <summary>
        /// Family
        /// </summary>
        public const string HeaderFamily = "RSEDIAG";

        /// <summary>
        /// Author
        /// </summary>
        public const string HeaderAuthor = "WELRATOR";
    }
}
