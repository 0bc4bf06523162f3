namespace Siemens.Welrator.Lang.Compiler.DOLInternal
{
    /// <summary>
    /// Manages the cached buildup of the location related information
    /// within a code block and provides allows to pull information.
    /// </summary>
    public interface ICompileUnitLocationProvider
    {
        /// <summary>
        /// Deserializes the XML of the code block compile unit and fills/fixes the
        /// internal transient data.
        /// Called during the compilation of the code block.
        /// </summary>
        /// <param name="compileUnit">The compile unit from which the data should be picked.</param>
        void Initialize(PlcLanguages.BlockLogic.ICompileUnit compileUnit);

        /// <summary>
        /// Updates the provider with locations created during code block compilation.
        /// </summary>
        /// <param name="force"><c>true</c> if update should always be performed, otherwise <c>false</c>.</param>
        void Update(bool force);

        /// <summary>
        /// Asks the provider for the hash code of an UID in the block.
        /// </summary>
        /// <param name="uid">The location UID</param>
        /// <returns>The hash code</returns>
        int GetLocationHashFromUid(int uid);

        /// <summary>
        /// Tries to get the UID related to a hashcode.
        /// Returns 0 if no location for the hash could be found.
        /// </summary>
        /// <param name="locationHash"></param>
        /// <returns></returns>
        int GetUidFromLocationHash(int locationHash);
    }
}
