using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.ExternalSource
{
    #region IExternalSourceFactory
    /// <summary>
    /// factory interface for external source 
    /// </summary>
    internal interface IExternalSourceFactory
    {
        /// <summary>
        /// Creates the importer.
        /// </summary>
        /// <param name="externalSourceFolder">The external source folder core object</param>
        /// <returns>External Source Importer object</returns>
        IExternalSourceImporter CreateImporter(ICoreObject externalSourceFolder);

        /// <summary>
        /// Creates the importer openness.
        /// </summary>
        /// <param name="externalSourceFolder">The external source folder.</param>
        /// <returns>External Source Importer object</returns>
        IExternalSourceImporter CreateImporterOpenness(ICoreObject externalSourceFolder);
    }

    #endregion IExternalSourceFactory
}
