namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Interface
{
    /// <summary>
    /// Interface to purge data.
    /// </summary>
    interface IPurgeDataV12
    {
        /// <summary>
        /// Method to purge data.
        /// </summary>
        /// <returns>
        /// True if successful, false if an error happens.
        /// </returns>
        bool Purge();
    }
}
