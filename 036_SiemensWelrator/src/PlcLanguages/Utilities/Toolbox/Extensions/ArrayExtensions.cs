using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions
{
    /// <summary>
    /// Comparisons of arrays.
    /// </summary>
    public static class ArrayExtensions
    {
        /// <summary>
        /// True where both arrays hold equal elements in the same order (null and empty alike),
        /// as the ident manager compares its id paths.
        /// </summary>
        public static bool AreEqual<T>(T[] first, T[] second)
        {
            return IdentManagerStaticHelper.CompareArrayMembers(first, second);
        }
    }
}
