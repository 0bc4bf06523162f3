namespace Siemens.Welrator.Lang.Compiler.DOLInternal
{
    /// <summary>
    /// Manages the cached buildup of the location related information loaded during compilation.
    /// </summary>
    public interface ILocationProvider
    {
        /// <summary>
        /// Called after the compilation unit has been update during compilation.
        /// This means the internal navigator will be buildup.
        /// </summary>
        /// <param name="compileUnitId">The compile unit id</param>
        /// <param name="force"><c>true</c> if update should always be performed, otherwise <c>false</c>.</param>
        void Update(int compileUnitId, bool force);

        /// <summary>
        /// Asks the provider for the hash code of an UID in the block.
        /// </summary>
        /// <param name="compileUnitId">The id of the unit.</param>
        /// <param name="uid">The location UID.</param>
        /// <returns>The hash code.</returns>
        int GetLocationHashFromUid(int compileUnitId, int uid);

        /// <summary>
        /// Asks the provider for the UID of an hash code in the block.
        /// </summary>
        /// <param name="compileUnitId">The id of the unit.</param>
        /// <param name="locationHash">The location hash.</param>
        /// <returns>The UID.</returns>
        int GetUidFromLocationHash(int compileUnitId, int locationHash);
    }
}
