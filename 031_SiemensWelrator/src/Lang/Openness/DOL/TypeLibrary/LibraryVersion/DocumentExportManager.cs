/*
 * Maps a format name to a newly created export strategy, one per call. The match is exact and
 * case-sensitive, and any unknown or null format returns null, which callers must treat as
 * unsupported.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
    internal class DocumentExportManager : IDocumentExportManager
    {
        public ILibraryVersionExportStrategy GetLibraryVersionExportStrategy(string exportFormat)
        {
            ILibraryVersionExportStrategy exportStrategy = null;
            switch (exportFormat)
            {
                // All four AldeDor variants get the same strategy, and the variant name is not
                // passed to it here.
                case "AldeDorWithExportOptionsNone":
                case "AldeDorWithExportOptionsWithDefaults":
                case "AldeDorWithExportOptionsWithReadOnly":
                case "AldeDorWithExportOptionsWithoutDocumentInfo":
                    exportStrategy = new AldeDorExportStrategy();
                    break;
                case "BRIVOBEX":
                case "AWL":
                case "UDT":
                    // BRIVOBEX, AWL and UDT share one source-generating exporter.
                    exportStrategy = new SingleDocumentExportStrategy(new GenerateSourceFromBlocksHandlingExporter());
                    break;
                case "SimaticSD":
                    exportStrategy = new SimaticSDExportStrategy();
                    break;
                case "NVT":
                    exportStrategy = new NVTDocumentExportStrategy();
                    break;
            }
            return exportStrategy;
        }
    }
}
