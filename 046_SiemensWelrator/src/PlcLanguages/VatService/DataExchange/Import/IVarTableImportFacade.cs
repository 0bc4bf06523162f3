using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import
{
    /// <summary>
    /// Builds one table during import; dispose it when done.
    /// </summary>
    internal interface IVarTableImportFacade : IDisposable
    {
        /// <summary>
        /// Gets storage of imported VarTable. Could be still null if the table was not successfully
        /// imported yet. When the import of the VarTable was finished, null value indicates error while
        /// importing.
        /// </summary>
        IVarTableStorage GetStorage();

        /// <summary>
        /// Appends a line according to the rules defined by the threeInOne combiner.
        /// </summary>
        void AppendEmptyLine();

        /// <summary>
        /// Appends comment line. For performance reasons, the comment is instantiated only in case it is really inserted
        /// to the VarTable.
        /// </summary>
        void AppendCommentLine(ICoreTextDataAccess comment);

        /// <summary>
        /// Appends a line according to the rules defined by the standard combiner.
        /// </summary>
        void AppendStandartLine(Format format, bool mute, string displayAddressString,
            string displayTagString, string monitorTriggerName, string userValueTrigger,
            bool userCheckedIntention, string userInputString, ICoreTextDataAccess comment);
    }
}
