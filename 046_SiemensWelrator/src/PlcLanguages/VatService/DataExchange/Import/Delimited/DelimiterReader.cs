using System;
using System.IO;
using System.Linq;
using Siemens.Welrator.PlcLanguages.VatService.Helpers;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import.Delimited
{
    /// <summary>
    /// Reader to handle some kind of a file that is delimited. The delimiter is used to distinguish the fields in one line.
    /// </summary>
    class DelimiterReader : IDisposable
    {
        /// <summary>
        /// Not readonly because Dispose clears it to null.
        /// </summary>
        TextReader m_reader;
        readonly string m_delimiter;
        readonly string m_escapedDelimiter;
        readonly string m_encloser;
        readonly string m_escapedEncloser;
        readonly string[] m_fieldSeperators;
        readonly char[] m_encloserChars;

        public bool EOF { get; private set; }

        /// <param name="reader">the reader that points to the table to import (or export) data</param>
        /// <param name="fieldDelimiter">the delimiter will be used to separate the fields in one line. Could be a semicolon, tabulator, comma, or something else.</param>
        /// <param name="fieldEncloser">the encloser will be used to delimit an object content</param>
        /// <param name="escape">the escape character will escape the encloser</param>
        /// <exception cref="ArgumentNullException">some of the parameter is null</exception>
        public DelimiterReader(TextReader reader, string fieldDelimiter, string fieldEncloser, string escape)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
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

            m_reader = reader;
            m_delimiter = fieldDelimiter;
            m_escapedDelimiter = escape + fieldDelimiter;
            m_encloser = fieldEncloser;
            m_escapedEncloser = escape + fieldEncloser;

            // Fields are split on encloser+delimiter, e.g. with encloser " and delimiter ; the
            // line "a";"b" splits into "a and "b", and Unescape then trims the leading quote.
            m_fieldSeperators = new[] {m_encloser + m_delimiter};
            m_encloserChars = m_encloser.ToCharArray();
        }

        /// <returns><c>true</c> if the table that looks for the first item (first <see cref="String"/> or data)</returns>
        /// <remarks>if true the regular table start would be found</remarks>
        public bool ReadToFollowing(string firstField)
        {
            return ReadToFollowing(firstField, new string[0]);
        }

        /// <summary>
        /// This method will read until an element is found that contains the search term, or until termination.
        /// </summary>
        /// <param name="searchedFirstField">The search term.</param>
        /// <param name="stopSearchingOnThese">Optional. Pass elements here upon which the search will stop. This is useful to not continue seaching after you boarded into a different table.</param>
        /// <returns>
        /// <c>true</c> if the element was found. Otherwise <c>false</c>.
        /// </returns>
        public bool ReadToFollowing(string searchedFirstField, string[] stopSearchingOnThese)
        {
            if (searchedFirstField == null)
            {
                throw new ArgumentNullException("searchedFirstField");
            }
            if(stopSearchingOnThese == null)
            {
                throw new ArgumentNullException("stopSearchingOnThese");
            }
            if(stopSearchingOnThese.Contains(null))
            {
                throw new ArgumentException("One of the elements in the stopSearchingOnThese array is null!", "stopSearchingOnThese");
            }

            string currentFirstField = ReadFirstField();
            // If the match is on the last line, EOF is still false because EOF is set only after
            // ReadLine returns null.
            while (!EOF)
            {
                if (currentFirstField != null)
                {
                    if (searchedFirstField.Equals(currentFirstField, StringComparison.InvariantCulture))
                    {
                        return true;
                    }

                    if(stopSearchingOnThese.Contains(currentFirstField, StringComparer.InvariantCulture))
                    {
                        return false;
                    }
                }
                
                currentFirstField = ReadFirstField();
            }

            return false;
        }

        /// <returns>The first content of the next non empty line</returns>
        public string ReadFirstField()
        {
            string[] fields = ReadFields();
            if (fields != null && fields.Length != 0)
            {
                return fields[0];
            }

            return null;
        }

        /// <summary>
        /// Reads the first field of the next line and converts the content to the given type T
        /// </summary>
        public T ReadFirstFieldAs<T>() where T : struct, IConvertible
        {
            string firstField = ReadFirstField();
            // A missing line gives a null field, which is passed to ToType unchanged.
            return firstField.ToType(default(T));
        }

        public T ReadFirstFieldAsEnum<T>(T defaultValue) where T : struct, IConvertible
        {
            string value = ReadFirstField();
            return value.ToEnum(defaultValue);
        }

        /// <returns>The fields of the next non empty line.</returns>
        public string[] ReadFields()
        {
            // Null means end of input and an empty array means a blank line, so callers can tell
            // the two apart.
            string line = ReadLineFromReader();
            if (line == null)
            {
                return null;
            }

            if (String.IsNullOrEmpty(line))
            {
                return new string[0];
            }

            string[] fields = line.Split(m_fieldSeperators, StringSplitOptions.None);
            fields = Unescape(fields);
            return fields;
        }

        string ReadLineFromReader()
        {
            if (EOF)
            {
                return null;
            }

            string line = m_reader.ReadLine();
            if(line == null)
            {
                EOF = true;
            }

            return line;
        }

        string[] Unescape(string[] fields)
        {
            for (int i = 0; i < fields.Length; i++)
            {
                // TrimStart strips every leading encloser character, including escaped ones that
                // open the field content; a trailing encloser is not removed.
                fields[i] = fields[i].TrimStart(m_encloserChars);
                // Escaped enclosers are replaced before escaped delimiters; this order only
                // matters when the escape and encloser strings overlap.
                fields[i] = fields[i].Replace(m_escapedEncloser, m_encloser);
                fields[i] = fields[i].Replace(m_escapedDelimiter, m_delimiter);
            }

            return fields;
        }

        #region IDisposable Members

        #region IDisposable Support

        bool disposedValue = false;
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (m_reader != null)
                    {
                        m_reader.Dispose();
                        m_reader = null;
                    }
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// There is no finalizer, so the wrapped TextReader is released only when Dispose is
        /// called.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        #endregion
    }
}
