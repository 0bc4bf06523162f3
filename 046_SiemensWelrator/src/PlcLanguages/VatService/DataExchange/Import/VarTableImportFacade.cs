/*
 * Lets an importer add rows to the end of an internal variable table one at a time: a comment row,
 * an empty row, or a standard row whose address or tag, format, triggers, value, check box, mute
 * flag and comment are set through the line's property adapters. Comment and standard rows come
 * from InsertNewVarLineAt(-1), empty rows from AppendEmptyVarLine, and every append then calls
 * EnsureLastEmptyRow on the new line. The facade takes ownership of the table: disposing it
 * flushes the table to its core object and then disposes the table, so it must be disposed once
 * the rows have been added.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import
{
    internal class VarTableImportFacade : IVarTableImportFacade, IDisposable
    {
        private IVarTableInternal m_table;

        private IVarLineCollection m_lineCollection;

        public VarTableImportFacade(IVarTableInternal table)
        {
            if (table == null)
            {
                throw new ArgumentNullException(nameof(table));
            }

            m_table = table;
            // The line collection is cached once here, so every append targets the collection the
            // table held at construction.
            m_lineCollection = table.VarLineCollection;
        }

        public void AppendCommentLine(ICoreTextDataAccess comment)
        {
            var line = GetNextLine();

            (line.Properties["TagName"] as IPropertyAdapter).PropertyValue = "//";
            line.Storage.Comment = comment;

            line.EnsureLastEmptyRow();
        }

        public void AppendEmptyLine()
        {
            var line = (VarLine)m_lineCollection.AppendEmptyVarLine();

            line.EnsureLastEmptyRow();
        }

        public void AppendStandartLine(Format format, bool mute, string displayAddressString, string displayTagString, string monitorTriggerName, string userValueTrigger, bool userCheckedIntention, string userInputString, ICoreTextDataAccess comment)
        {
            var line = GetNextLine();

            // Tag wins over address: the address is written only when the tag string is null or
            // empty. For example, tag "" with address "%MW10" sets Address, while tag "Motor" with
            // any address sets only TagName.
            if (string.IsNullOrEmpty(displayTagString))
            {
                (line.Properties["Address"] as IPropertyAdapter).PropertyValue = displayAddressString;
            }
            else
            {
                (line.Properties["TagName"] as IPropertyAdapter).PropertyValue = displayTagString;
            }

            // The same user intention goes to a different check box property depending on whether
            // the table is a force table.
            if (this.m_table.IsForceTable)
            {
                (line.Properties["ForceValueCheckBox"] as IPropertyAdapter).PropertyValue = userCheckedIntention;
            }
            else
            {
                (line.Properties["ModifyValueCheckBox"] as IPropertyAdapter).PropertyValue = userCheckedIntention;
            }

            (line.Properties["Format"] as IPropertyAdapter).PropertyValue = format;
            (line.Properties["MonitorTrigger"] as IPropertyAdapter).PropertyValue = monitorTriggerName;

            (line.Properties["ModifyTrigger"] as IPropertyAdapter).PropertyValue = userValueTrigger;
            (line.Properties["Value"] as IPropertyAdapter).PropertyValue = userInputString;
            line.Mute = mute;

            line.Storage.Comment = comment;
            line.EnsureLastEmptyRow();
        }

        public IVarTableStorage GetStorage()
        {
            return m_table.Storage;
        }

        private VarLine GetNextLine()
        {
            // The cast assumes the collection hands back VarLine instances; any other type throws
            // InvalidCastException here.
            var line = (VarLine)m_lineCollection.InsertNewVarLineAt(-1);
            return line;
        }

        #region Dispose Pattern

        private bool disposedValue;
        /// <summary>
        /// disposedValue makes repeated Dispose calls no-ops, so the table is flushed and disposed
        /// at most once; with disposing false nothing is flushed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing && m_table != null)
                {
                    // Flush the latest content to the core object.
                    m_table.Flush();

                    (m_table as IDisposable)?.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Only the disposing path runs, so this is the single place where the table's content
            // is written back.
            Dispose(disposing: true);
        }

        #endregion
    }
}
