/*
 * Reads one table from delimited text and builds it through the persistency access. The author,
 * web server properties, monitor level, skipped dates and per-culture comment records go into a
 * NameObjectCollection that is used to create the import facade; if no facade is created, Import
 * returns null. The line comment section is then read into a dictionary keyed by line uid, and the
 * line section is read, each line being appended with the comment found for its uid. The reader
 * must already be positioned at the author record, and each field count checked is one more than
 * the values the exporter writes, which ends every value with a delimiter.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Debug.DOLExternal;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Helpers;
using System.Collections.Generic;
using System.Globalization;
using CoreTextIds = System.Collections.Generic.IDictionary<int, Siemens.Automation.ObjectFrame.ICoreTextDataAccess>;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import.Delimited
{
    internal class VatTableV14DelimitedTextImporter : IVatTableDelimitedTextImporter
    {
        /// <summary>
        /// The table name comes from the caller and not from the file; ReadTableData stores it
        /// under "Name".
        /// </summary>
        protected string TableName { get; private set; }

        protected IVatImporterPersistencyAccess Persistency { get; private set; }

        public VatTableV14DelimitedTextImporter(string tableName, IVatImporterPersistencyAccess persistency)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                throw new System.ArgumentNullException("tableName");
            }
            if (persistency == null)
            {
                throw new System.ArgumentNullException("persistency");
            }
            this.TableName = tableName;
            this.Persistency = persistency;
        }

        /// <summary>
        /// The facade is disposed when the using block ends, after GetStorage has produced the
        /// result, and also when reading throws.
        /// </summary>
        public IVarTableStorage Import(DelimiterReader reader)
        {
            using (var table = this.CreateTable(reader))
            {
                if (table == null)
                {
                    return null;
                }

                this.ReadLinesAndComments(reader, table);

                return table.GetStorage();
            }
        }

        /// <summary>
        /// Virtual, so a derived importer can change how the table data are read before the facade
        /// is created.
        /// </summary>
        protected virtual IVarTableImportFacade CreateTable(DelimiterReader reader)
        {
            NameObjectCollection tableArguments = this.ReadTableData(reader);
            IVarTableImportFacade table = this.Persistency.TryCreateVarTableFacade(this.TableName, tableArguments);
            return table;
        }

        /// <summary>
        /// Reads the first field of consecutive records in the order the exporter writes them,
        /// starting at the author.
        /// </summary>
        private NameObjectCollection ReadTableData(DelimiterReader reader)
        {
            var tableData = new NameObjectCollection();

            tableData.Add("Name", this.TableName);

            string author = reader.ReadFirstField();
            tableData.Add("Author", author);

            long webServerProperties = reader.ReadFirstFieldAs<long>();
            tableData.Add("WebServerProperties", webServerProperties);

            // default(MonitoringOptimizationLevel) is passed as the fallback value for the enum
            // read.
            MonitoringOptimizationLevel monOptLevel = reader.ReadFirstFieldAsEnum<MonitoringOptimizationLevel>(default(MonitoringOptimizationLevel));
            tableData.Add("MonOptLevel", monOptLevel);

            // Both dates are read only to move past them; the created table doesn't get them from
            // the file.
            reader.ReadFirstField();// creation date
            reader.ReadFirstField();// modification date

            this.ReadTableComments(reader, tableData);

            return tableData;
        }

        /// <summary>
        /// Reads culture records until EOF or an empty record, which is the empty record the
        /// exporter writes after the table section. The core text is created only for the first
        /// record, so a table without comment records gets no "Comment" argument at all.
        /// </summary>
        private void ReadTableComments(DelimiterReader reader, NameObjectCollection initialArguments)
        {
            ICoreTextDataAccess comment = null;
            for (string[] commentParts = reader.ReadFields(); !reader.EOF && (commentParts.Length != 0); commentParts = reader.ReadFields())
            {
                if (commentParts.Length != 3)
                {
                    throw new VatServiceImpExpException("The data in the file is corrupted! culture record must have 2 values!");
                }

                if (comment == null)
                {
                    comment = this.Persistency.CreateCoreText();
                }
                // GetCultureInfo throws CultureNotFoundException for an unknown culture name; a
                // repeated culture overwrites the earlier text.
                var culture = CultureInfo.GetCultureInfo(commentParts[0]);
                comment[culture] = commentParts[1];
            }

            if (comment != null)
            {
                initialArguments.Add("Comment", comment);
            }
        }

        /// <summary>
        /// Comments have to be read first, because their section comes before the line section and
        /// each line looks up its comment by uid while it is appended.
        /// </summary>
        private void ReadLinesAndComments(DelimiterReader reader, IVarTableImportFacade table)
        {
            CoreTextIds comments = this.ReadLineComments(reader);
            this.ReadLines(reader, table, comments);
        }

        private CoreTextIds ReadLineComments(DelimiterReader reader)
        {
            string[] endOfCommentSection = { "TableInformation:", "LineInformation:" };
            // When ReadToFollowing returns false, the section counts as missing and the import
            // fails.
            if (!reader.ReadToFollowing("LineCommentInformation:", endOfCommentSection))
            {
                throw new VatServiceImpExpException("The data in the file is corrupted! Table doesn't contain line comments information!");
            }
            var comments = new Dictionary<int, ICoreTextDataAccess>();

            // Records for the same uid share one core text. For example, "5;en-US;Start;" followed
            // by "5;fr-FR;Début;" gives uid 5 a text with two cultures.
            for (string[] commentParts = reader.ReadFields(); !reader.EOF && commentParts.Length != 0; commentParts = reader.ReadFields())
            {
                if (commentParts.Length != 4)
                {
                    throw new VatServiceImpExpException("The data in the file is corrupted! Line comment doesn't contain 3 values!");
                }

                int lineId = ValueTypeConverter.ToType(commentParts[0], 0);
                ICoreTextDataAccess comment = null;
                if (!comments.TryGetValue(lineId, out comment))
                {
                    comment = this.Persistency.CreateCoreText();
                    comments.Add(lineId, comment);
                }

                var culture = CultureInfo.GetCultureInfo(commentParts[1]);
                comment[culture] = commentParts[2];
            }

            return comments;
        }

        private void ReadLines(DelimiterReader reader, IVarTableImportFacade table, CoreTextIds comments)
        {
            string[] endOfLineSection = { "TableInformation:" };
            if (!reader.ReadToFollowing("LineInformation:", endOfLineSection))
            {
                throw new VatServiceImpExpException("The data in the file is corrupted! Table doesn't contain line information!");
            }

            // The uid from the file is used only to find the comment; lines are appended in file
            // order and no facade call receives the uid.
            for (string[] lineParts = reader.ReadFields(); !reader.EOF && lineParts.Length != 0; lineParts = reader.ReadFields())
            {
                int lineUId = ValueTypeConverter.ToType(lineParts[0], 0);
                ICoreTextDataAccess comment = this.FindComment(comments, lineUId);

                // The field count selects the line shape: 2 for an empty line (uid only), 3 for a
                // comment line (uid and flag), 11 for a standard line (uid, flag and eight
                // values). Any other count throws, and for an empty line the comment found is not
                // used.
                switch (lineParts.Length)
                {
                    case 2:
                        {
                            table.AppendEmptyLine();
                            break;
                        }
                    case 3:
                        {
                            this.AppendCommentLine(table, comment, lineParts);
                            break;
                        }
                    case 11:
                        {
                            this.AppendStandartLine(table, comment, lineParts);
                            break;
                        }
                    default:
                        throw new VatServiceImpExpException("The data in the file is corrupted! The line contains unexpected number of fields : " + lineParts.Length.ToString());
                }
            }
        }

        private void AppendCommentLine(IVarTableImportFacade table, ICoreTextDataAccess comment, string[] fields)
        {
            // A three-field record must carry true in its comment flag, otherwise the import
            // fails.
            bool isComment = ValueTypeConverter.ToType(fields[1], false);
            if (!isComment)
            {
                throw new VatServiceImpExpException("The data in the file is corrupted! The line has 2 fields but IsCommentLine is false!");
            }
            table.AppendCommentLine(comment);
        }

        /// <summary>
        /// The indices follow the exporter's write order. Fields 2 to 9 hold format, mute, display
        /// address, display tag, monitor trigger, user trigger, checked flag and input string, and
        /// fields[10] isn't read.
        /// </summary>
        private void AppendStandartLine(IVarTableImportFacade table, ICoreTextDataAccess comment, string[] fields)
        {
            bool isComment = ValueTypeConverter.ToType(fields[1], false);
            if (isComment)
            {
                throw new VatServiceImpExpException("The data in the file is corrupted! The line has 10 fields but IsCommentLine is true!");
            }

            var format = ValueTypeConverter.ToEnum(fields[2], default(Lang.Platform.DOLExternal.ConstantValueHandling.Format));
            var mute = ValueTypeConverter.ToType(fields[3], false);
            string displayAddress = fields[4];
            string displayTag = fields[5];
            string monTriggerName = fields[6];
            string userTriggerName = fields[7];
            bool isChecked = ValueTypeConverter.ToType(fields[8], false);
            string userInputValue = fields[9];

            table.AppendStandartLine(format, mute, displayAddress, displayTag, monTriggerName, userTriggerName, isChecked, userInputValue, comment);
        }

        /// <summary>
        /// Returns null when the dictionary has no comment for the uid, so lines without comments
        /// are appended with a null comment.
        /// </summary>
        private ICoreTextDataAccess FindComment(CoreTextIds comments, int uId)
        {
            ICoreTextDataAccess comment = null;
            comments.TryGetValue(uId, out comment);
            return comment;
        }
    }
}
