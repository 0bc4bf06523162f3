/*
 * Splits a delimited text export into its watch tables. A DelimiterReader built from the stored
 * delimiter, encloser and escape strings scans for each "TableInformation:" marker line. The next
 * three lines give the table name, type and version, and a factory-chosen per-table importer reads
 * the following lines from the same reader and returns one storage. Storages are collected in file
 * order, and input without any marker yields an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import.Delimited
{
    class VatDelimitedTextImporter : IVatImporter
    {
        string m_fieldDelimiter;

        string m_fieldEncloser;

        string m_escape;

        readonly IVatTableDelimitedTextImporterFactory m_tableImporterFactory;


        /// <summary>
        /// Empty strings are rejected as well as null, which matches the checks DelimiterReader
        /// makes on the same three values.
        /// </summary>
        public VatDelimitedTextImporter(string fieldDelimiter, string fieldEncloser, string escape, IVatTableDelimitedTextImporterFactory tableImporterFactory)
        {
            if (String.IsNullOrEmpty(fieldDelimiter))
            {
                throw new ArgumentNullException("fieldDelimiter");
            }
            if (String.IsNullOrEmpty(fieldEncloser))
            {
                throw new ArgumentNullException("fieldEncloser");
            }
            if (String.IsNullOrEmpty(escape))
            {
                throw new ArgumentNullException("escape");
            }
            if (tableImporterFactory == null)
            {
                throw new ArgumentNullException("tableImporterFactory");
            }

            m_fieldDelimiter = fieldDelimiter;
            m_fieldEncloser = fieldEncloser;
            m_escape = escape;
            m_tableImporterFactory = tableImporterFactory;
        }

        public IEnumerable<IVarTableStorage> Import(TextReader textReader)
        {
            if (textReader == null)
            {
                throw new ArgumentNullException("textReader");
            }

            var reader = new DelimiterReader(textReader, m_fieldDelimiter, m_fieldEncloser, m_escape);
            var storages = new List<IVarTableStorage>();

            string firstField = "TableInformation:";
            // Each pass resumes where the previous table importer stopped, so that importer has to
            // leave the reader before the next marker line or that table is skipped;
            // ReadToFollowing returns false at end of input.
            while (reader.ReadToFollowing(firstField))
            {
                // These three lines are read by position with no blank lines skipped: an empty
                // line or end of input gives null for that value, and it is handed to the factory
                // as is.
                string tableName = reader.ReadFirstField();
                string tableType = reader.ReadFirstField();
                var tableVersion = reader.ReadFirstField();

                IVatTableDelimitedTextImporter delimitedTextImporter = 
                    m_tableImporterFactory.CreateDelimitedTextImporter(tableVersion, tableName, tableType);
               
                var storage = delimitedTextImporter.Import(reader);
                storages.Add(storage);
            }

            return storages;
        }
    }
}
