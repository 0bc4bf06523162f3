namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
    public interface ISplStringTypeUtilities
    {
        /// <summary>
        /// Checks a requested length against the limit for plain strings; wide strings are checked
        /// separately.
        /// </summary>
        bool IsValidStringLength(uint length);

        bool IsValidWStringLength(uint length);

        /// <summary>Tries to extract string data from <paramref name="name" />.</summary>
        /// <param name="name">The data to extract from.</param>
        /// <returns>Return data if parsing was successful, null otherwise</returns>
        /// <remarks>
        ///   <paramref name="name" /> must be a valid dol string name
        /// </remarks>
        SplStringTypeData TryExtractStringDataFromName(string name);
    }
}
