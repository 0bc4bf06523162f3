/*
 * Writes delimited text records to a TextWriter. Each string field is escaped, wrapped in the
 * encloser and followed by the delimiter; the WriteLine variants end the record with the delimiter
 * plus a newline. DateTime and IConvertible struct values are first turned into strings and then
 * take the same string path. Disposing this writer disposes the wrapped TextWriter.
 */
using Siemens.Automation.ObjectFrame;
using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Export.Delimited
{
    class DelimiterWriter : IDisposable
    {
        private TextWriter m_writer;
        private readonly string m_delimiter;
        /// <summary>
        /// Escape prefix plus delimiter, built once here so Escape doesn't rebuild it for every
        /// field.
        /// </summary>
        private readonly string m_escapedDelimiter;
        private readonly string m_encloser;
        private readonly string m_escapedEncloser;

        /// <summary>
        /// Empty strings are rejected as well as null, so every Replace in Escape has a non-empty
        /// search string.
        /// </summary>
        public DelimiterWriter(TextWriter writer, string fieldDelimiter, string fieldEncloser, string escape)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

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
            m_writer = writer;
            m_delimiter = fieldDelimiter;
            m_escapedDelimiter = escape + fieldDelimiter;
            m_encloser = fieldEncloser;
            m_escapedEncloser = escape + fieldEncloser;
        }

        /// <summary>
        /// Turns a value into one enclosed field. The delimiter is replaced before the encloser.
        /// With delimiter ";", encloser "\"" and escape "\\", the value a;"b becomes a\;"b, then
        /// a\;\"b, and finally "a\;\"b". A null value becomes an empty enclosed field, "\"\"".
        /// </summary>
        private string Escape(string value)
        {
            if (value == null)
            {
                return (m_encloser + m_encloser);
            }
            value = value.Replace(m_delimiter, m_escapedDelimiter);
            value = value.Replace(m_encloser, m_escapedEncloser);
            value = m_encloser + value + m_encloser;
            return value;
        }

        /// <summary>
        /// Every field is followed by the delimiter, including the last one in a record, so a
        /// record of n values ends with a delimiter.
        /// </summary>
        public void Write(string value)
        {
            value = this.Escape(value);
            m_writer.Write(value);
            m_writer.Write(m_delimiter);
        }

        public void Write(DateTime value)
        {
            // Utc mode converts the value to UTC and writes it in XML date-time form with a Z
            // suffix, so the text doesn't depend on the local time zone or culture.
            string valueString = XmlConvert.ToString(value, XmlDateTimeSerializationMode.Utc);
            this.Write(valueString);
        }

        public void Write<T>(T value) where T : struct, IConvertible
        {
            // IConvertible.ToString with the invariant culture keeps numbers in the same form
            // under any thread culture, for example 1.5 stays "1.5" and never becomes "1,5".
            string valueString = value.ToString(CultureInfo.InvariantCulture);
            this.Write(valueString);
        }

        public void WriteLine(string value)
        {
            value = this.Escape(value);
            m_writer.Write(value);
            m_writer.WriteLine(m_delimiter);
        }

        public void WriteLine(DateTime value)
        {
            string valueString = XmlConvert.ToString(value, XmlDateTimeSerializationMode.Utc);
            this.WriteLine(valueString);
        }

        public void WriteLine<T>(T value) where T : struct, IConvertible
        {
            string valueString = value.ToString(CultureInfo.InvariantCulture);
            this.WriteLine(valueString);
        }

        /// <summary>
        /// Writes only a newline, with no field or delimiter, which gives the empty record the
        /// exporter uses to end each section.
        /// </summary>
        public void WriteLine()
        {
            m_writer.WriteLine();
        }

        #region IDisposable Support
        /// <summary>
        /// Set by the first Dispose(bool) call so that later calls do nothing.
        /// </summary>
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (m_writer != null)
                    {
                        m_writer.Dispose();
                        // Cleared after disposal, so any Write after Dispose fails on the null
                        // writer.
                        m_writer = null;
                    }
                }

                disposedValue = true;
            }
        }
        
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
