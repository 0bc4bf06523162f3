/*
 * Exports var tables as delimited text through one DelimiterWriter built from the configured
 * delimiter, encloser and escape strings. For each table, Export writes three sections, each
 * closed by an empty record: "TableInformation:" followed by one-value records (version, name,
 * type, author, web server properties, monitor level, dates, per-culture comment), then
 * "LineCommentInformation:" with one record per line uid and culture, then "LineInformation:" with
 * one record per line. VatTableV14DelimitedTextImporter reads the fields from the author onward in
 * this same order and splits the sections on these markers and empty records, so the order here
 * must stay aligned with it.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using System;
using System.Collections.Generic;
using System.IO;
using CoreTextIds = System.Collections.Generic.IDictionary<int, Siemens.Automation.ObjectFrame.ICoreTextDataAccess>;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Export.Delimited
{
    class VatDelimitedTextExporter : IVatExporter
    {
        private string m_fieldDelimiter;
        private string m_fieldEncloser;
        private string m_escape;

        /// <summary>
        /// Empty strings are rejected here as well, so a bad configuration fails when the exporter
        /// is built and not during Export.
        /// </summary>
        public VatDelimitedTextExporter(string fieldDelimiter, string fieldEncloser, string escape)
        {
            if (string.IsNullOrEmpty(fieldDelimiter))
            {
                throw new ArgumentNullException("fieldDelimiter");
            }
            if (string.IsNullOrEmpty(fieldEncloser))
            {
                throw new ArgumentNullException("fieldEncloser");
            }
            if (string.IsNullOrEmpty(escape))
            {
                throw new ArgumentNullException("escape");
            }
            m_fieldDelimiter = fieldDelimiter;
            m_fieldEncloser = fieldEncloser;
            m_escape = escape;
        }
        public void Export(IEnumerable<IVarTableStorage> sourceTables, TextWriter destination)
        {
            // The DelimiterWriter is never disposed here, so destination stays open for the
            // caller; disposing it would also dispose the caller's TextWriter. A null destination
            // makes this constructor throw.
            var writer = new DelimiterWriter(destination, m_fieldDelimiter, m_fieldEncloser, m_escape);
            foreach (var table in sourceTables)
            {
                this.ExportTable(table, writer);
            }
        }

        /// <summary>
        /// The empty record after each section lets the importer's read loops stop, because they
        /// end on a record with no fields.
        /// </summary>
        private void ExportTable(IVarTableStorage sourceTable, DelimiterWriter writer)
        {
            this.WriteTableData(sourceTable, writer);
            writer.WriteLine();

            var varLines = sourceTable.GetVarLineCollectionStorage();
            this.WriteLineCommentRecords(varLines.GetLineComments(), writer);
            writer.WriteLine();
            this.WriteLineRecords(varLines.GetAllLineStorages(), writer);
            writer.WriteLine();
        }

        /// <summary>
        /// Each value is written as its own record, so the importer can read one field per record.
        /// </summary>
        private void WriteTableData(IVarTableStorage sourceTable, DelimiterWriter writer)
        {
            writer.WriteLine("TableInformation:");

            writer.WriteLine(this.GetTableVersion());
            writer.WriteLine(sourceTable.Name);
            writer.WriteLine(this.GetTableType(sourceTable));
            writer.WriteLine(sourceTable.Author);
            writer.WriteLine(sourceTable.WebServerProperties);
            writer.WriteLine(sourceTable.MonitorOptimizeLevel);
            this.WriteCoreAttributes(sourceTable, writer);
        }

        /// <summary>
        /// When the core object has no ICoreAttributes set, neither the dates nor the comment are
        /// written, and the table section ends straight after the monitor level.
        /// </summary>
        private void WriteCoreAttributes(IVarTableStorage sourceTable, DelimiterWriter writer)
        {
            // get attribute set
            var attributeSet = (ICoreAttributes)sourceTable.CoreObject.GetAttributeSet(typeof(ICoreAttributes));
            if (attributeSet == null)
            {
                return;
            }

            // write creation date
            writer.WriteLine(attributeSet.CreationTime);

            // write modification date
            writer.WriteLine(attributeSet.ModifiedTime);

            // write comment
            this.WriteComment(attributeSet.Comment, writer);
        }

        /// <summary>
        /// Writes one record per culture, holding the culture name and the text, which gives two
        /// values. The importer checks for this shape as three fields.
        /// </summary>
        private void WriteComment(ICoreTextDataAccess coreText, DelimiterWriter writer)
        {
            System.Globalization.CultureInfo[] cultures = coreText.GetAllCultures();
            foreach (var culture in cultures)
            {
                writer.Write(culture.Name);
                writer.WriteLine(coreText[culture]);
            }
        }

        private void WriteLineRecords(IEnumerable<IVarLineStorage> lines, DelimiterWriter writer)
        {
            writer.WriteLine("LineInformation:");
            foreach (var line in lines)
            {
                this.WriteLineFields(line, writer);
            }
        }

        /// <summary>
        /// Writes one of three record shapes: the uid alone for an empty line, uid and
        /// IsCommentLine for a comment line, or uid, IsCommentLine and eight further values for a
        /// standard line. The importer tells them apart by field count (2, 3 or 11). The comment
        /// text isn't part of these records and is written in the comment section keyed by uid.
        /// </summary>
        private void WriteLineFields(IVarLineStorage line, DelimiterWriter writer)
        {
            writer.Write(line.UId);
            if (line.IsEmpty == false) // only if not empty
            {
                writer.Write(line.IsCommentLine);
                if (line.IsCommentLine == false) // only if not comment
                {
                    writer.Write(line.Format);
                    writer.Write(line.Mute);
                    writer.Write(line.DisplayAddressString);
                    writer.Write(line.DisplayTagString);
                    writer.Write(line.MonitorValueStorage.TriggerName);
                    writer.Write(line.UserValueStorage.TriggerName);
                    writer.Write(line.UserValueStorage.CheckedIntention);
                    writer.Write(line.UserValueStorage.InputString);
                }
            }
            // Each field above was written with its trailing delimiter, so only the newline is
            // needed to close the record.
            writer.WriteLine();
        }

        /// <summary>
        /// With a null dictionary only the section marker is written; the section is then empty
        /// apart from the closing empty record written by ExportTable.
        /// </summary>
        private void WriteLineCommentRecords(CoreTextIds comments, DelimiterWriter writer)
        {
            writer.WriteLine("LineCommentInformation:");
            if (comments == null)
            {
                return;
            }

            // Writes one record of uid, culture name and text for each culture of each line
            // comment, so a line with two cultures produces two records with the same uid.
            foreach (KeyValuePair<int, ICoreTextDataAccess> commentForAUId in comments)
            {
                int uId = commentForAUId.Key;
                var comment = commentForAUId.Value;
                var cultures = comment.GetAllCultures();
                foreach (var culture in cultures)
                {
                    writer.Write(uId);
                    writer.Write(culture.Name);
                    writer.WriteLine(comment[culture]);
                }
            }
        }

        private string GetTableVersion()
        {
            return StorageVersion.Current.ToString();
        }

        private string GetTableType(IVarTableStorage table)
        {
            // A table is written as Force only when IsForceTable is true; every other table is
            // written as Watch.
            return table.IsForceTable == true ? VatStringDefs.Tables.Force : VatStringDefs.Tables.Watch;
        }
    }
}
