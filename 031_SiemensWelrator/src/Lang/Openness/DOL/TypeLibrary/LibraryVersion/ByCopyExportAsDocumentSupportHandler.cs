/*
 * Exports a library version object as a document. It checks the version, the requested format and
 * the target location in turn, then hands the work to an exporter chosen by format. All knowledge
 * of formats and exporters lives in the injected ILibraryExport; this class only orders the checks
 * and turns each failure into a DocumentHandlerException with its own feedback key. The
 * constructor also resolves a command processor and a mapper from the type object's working
 * context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.Openness.Mapper;
using Siemens.Welrator.Common.Toolbox;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
    /// <summary>
    /// Supports the export of a concrete version object as a supported document by way of data exchange (e.g. AWL, BRIVOBEX, ...)
    /// </summary>
    internal class ByCopyExportAsDocumentSupportHandler : ByCopyExportAsDocumentSupport
    {
        private ITypeObject m_TypeObject;
        private ICommandProcessor m_CommandProcessor;
        private IMapper m_Mapper;
        private readonly ILibraryExport m_LibraryExport;
        private const string s_FeedbackOpennessDll = "Siemens.Simatic.Lang.BlockLogic";
        private const string s_FeedbackOpennessResources =
            "Siemens.Simatic.PlcLanguages.BlockLogic._Implementation.Openness.FeedbackOpenness";

        /// <summary>
        /// Both arguments are required. typeObject must also be an ILogicObject, otherwise the
        /// casts below throw InvalidCastException.
        /// </summary>
        public ByCopyExportAsDocumentSupportHandler(ITypeObject typeObject, ILibraryExport libraryExport)
        {
            m_TypeObject = typeObject ?? throw new ArgumentNullException(nameof(typeObject));
            m_LibraryExport = libraryExport ?? throw new ArgumentNullException(nameof(libraryExport));
            m_CommandProcessor = (ICommandProcessor)((ILogicObject)typeObject).CoreObject.GetWorkingContext().DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor");
            m_Mapper = ((ILogicObject)typeObject).CoreObject.GetWorkingContext().DlcResolver.Get<IMapperInstance>().GetMapper();
        }

        public override IList<string> GetSupportedExportFormats()
        {
            // The list depends on the type object alone, not on any particular version.
            return m_LibraryExport.GetSupportedExportFormats(m_TypeObject);
        }
        /// <summary>
        /// Checks run in this order: null version, format validity, existing files, exporter
        /// availability. The first failing check throws before the exporter is called.
        /// </summary>
        public override ExportTransferResult ExportAsDocumentsWithExtendedInfo(IVersionObject versionObject, DirectoryInfo directoryInfo, string fileName, string documentFormat)
        {
            if (versionObject == null)
            {
                throw new InvalidOperationException("This command should only be invoked on a version object");
            }
            if (!m_LibraryExport.IsValidExportFormat(versionObject, documentFormat))
            {
                throw new DocumentHandlerException("FeedbackOpenness", "Openness_FeedBack_InvalidDocumentFormat",
                    documentFormat);
            }
            // The export refuses to overwrite existing files, and the message names the combined
            // directory and file path.
            if (m_LibraryExport.AnyExportFileExists(directoryInfo, fileName))
            {
                throw new DocumentHandlerException("FeedbackOpenness",
                    "Openness_Feedback_FileAlreadyExist", Path.Combine(directoryInfo.FullName, fileName));
            }

            var exportStrategy = m_LibraryExport.GetExporter(documentFormat);

            if (exportStrategy == null)
            {
                throw new DocumentHandlerException("FeedbackOpenness",
                    "Openness_Feedback_NotSupportedExportFormat");
            }

            // The exporter's transfer result is returned unchanged.
            var exportTransferResult = exportStrategy.Export(directoryInfo, fileName, documentFormat, versionObject);

            return exportTransferResult;
        }
    }
}
