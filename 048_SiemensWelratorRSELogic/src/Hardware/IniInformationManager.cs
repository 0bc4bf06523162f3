/*
 * Loads a fixed ini file once, when the object is built, into two in-memory tables and answers
 * lookups against them. The constructor creates both tables and then parses the stream from
 * IniInformationReader line by line, with ReadLineAndType classifying each line. A header whose
 * text is a hex number opens a component section keyed by the Name attribute that must follow it.
 * Any other header opens a family section keyed by its text without brackets, and attribute lines
 * go into whichever section was opened last. GetIniString, GetIniInt32 and ExistsSection then only
 * read the tables, picking one through GetSections.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Resources;
using System.Text.RegularExpressions;

using Siemens.Welrator.Rse.Interfaces.Exceptions;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Logic.Adapter;

namespace Siemens.Welrator.Rse.Logic.Hardware
{
    public class IniInformationManager : IIniInformationManager
    {
        public IniInformationManager()
        {
            m_ComponentSections = new Dictionary<string, Dictionary<string, string>>();
            m_FamilySections = new Dictionary<string, Dictionary<string, string>>();

            BuidUpIniInformation();
        }


        #region IIniInformationManager Members

        /// <summary>
        /// Returns the stored text for the attribute, or defaultValue when the section or the
        /// attribute is absent. All three strings must be non-empty, so an empty default is
        /// rejected too.
        /// </summary>
        public string GetIniString(SectionType type, string attributeSection, string attributeName, string defaultValue)
        {
            if (attributeSection == null || attributeSection.Length == 0)
                throw new ArgumentNullException("attributeSection");

            if (attributeName == null || attributeName.Length == 0)
                throw new ArgumentNullException("attributeName");

            if (defaultValue == null || defaultValue.Length == 0)
                throw new ArgumentNullException("defaultValue");

            string result = defaultValue;

            Dictionary<string, Dictionary<string, string>> sections = GetSections(type);
            if (sections.ContainsKey(attributeSection) &&
                sections[attributeSection].ContainsKey(attributeName))
            {
                result = sections[attributeSection][attributeName];
            }

            return result;
        }

        /// <summary>
        /// The default is formatted with the invariant culture so it goes through the same parse as
        /// a stored value. Example: default 5 with no entry parses "5" to 5, and a stored "12"
        /// yields 12. A stored non-numeric text makes Int32.Parse throw FormatException.
        /// </summary>
        public int GetIniInt32(SectionType type, string attributeSection, string attributeName, int defaultValue)
        {
            if (attributeSection == null || attributeSection.Length == 0)
                throw new ArgumentNullException("attributeSection");

            if (attributeName == null || attributeName.Length == 0)
                throw new ArgumentNullException("attributeName");

            return Int32.Parse(GetIniString(type, attributeSection, attributeName, defaultValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A null or empty name gives false instead of the exception the getters throw.
        /// </summary>
        public bool ExistsSection(SectionType type, string sectionName)
        {
            bool exists = false;

            if (sectionName != null &&
                sectionName.Length > 0)
            {
                exists = GetSections(type).ContainsKey(sectionName);
            }

            return exists;
        }
        #endregion

        private Dictionary<string, Dictionary<string, string>> GetSections(SectionType type)
        {
            Dictionary<string, Dictionary<string, string>> sections;
            // Any type other than ComponentSection reads the family table, and that includes
            // FamilySection, None and Comment.
            if (type == SectionType.ComponentSection)
            {
                sections = m_ComponentSections;
            }
            else
            {
                sections = m_FamilySections;
            }

            return sections;
        }


        private void BuidUpIniInformation()
        {
            // The reader throws RseException when the file is missing, so building the manager
            // fails with that exception.
            System.IO.Stream iniInformation = new IniInformationReader().GetIniInformation();
            System.IO.StreamReader streamReader = new System.IO.StreamReader(iniInformation);

            if (streamReader != null)
            {
                Dictionary<string, string> currentSection = null;
                try
                {
                    // None and Comment results fall through the switch and are ignored.
                    // currentSection carries across iterations, so each attribute lands in the
                    // section most recently opened by either handler.
                    while (!streamReader.EndOfStream)
                    {
                        string line;
                        SectionType newSectionType = ReadLineAndType(streamReader, out line);
                        switch (newSectionType)
                        {
                            case SectionType.ComponentSection:
                                // The component handler reads further lines itself and consumes
                                // the Name line, so that line is not also stored as an attribute.
                                HandleComponentSection(streamReader, out currentSection);
                                break;

                            case SectionType.FamilySection:
                                HandleFamilieSection(line, out currentSection);
                                break;

                            case SectionType.SectionAttribute:
                                HandleAttribute(line, currentSection);
                                break;
                        }
                    }
                }

                finally
                {
                    // Closing the reader also closes the underlying file stream, both after a full
                    // read and when a parse step throws.
                    streamReader.Close();
                }
            }
        }

        private SectionType ReadLineAndType(System.IO.StreamReader streamReader, out string line)
        {
            line = string.Empty;
            // Zero-length lines are skipped here. At end of stream, line can end up null or empty,
            // and the method then returns None.
            while (string.IsNullOrEmpty(line) && !streamReader.EndOfStream)
            {
                line = streamReader.ReadLine();
            };


            SectionType valueType = SectionType.None;
            if (!String.IsNullOrEmpty(line))
            {
                // emptyLineRegEx matches any line that begins with whitespace, so every such line
                // is skipped like a comment, whatever follows the whitespace.
                if (commentRegEx.IsMatch(line) ||
                    emptyLineRegEx.IsMatch(line))
                {
                    valueType = SectionType.Comment;
                }
                else if (sectionRegEx.IsMatch(line))
                {
                    // All brackets are removed, not only the outer pair. Example: "[0x1A]" becomes
                    // "0x1A", whose digits after "0x" parse as hex, so it opens a component
                    // section. "[Family]" and "[0xZZ]" fail that test and open family sections.
                    string strCompare = line.Replace("[", "");
                    strCompare = strCompare.Replace("]", "");

                    int hexValue;
                    if (DnnModule.StartsWithInvariantCulture(strCompare, "0x") &&
                        Int32.TryParse(strCompare.Substring(2),
                                       NumberStyles.HexNumber, CultureInfo.InvariantCulture.NumberFormat,
                                       out hexValue))
                    {
                        valueType = SectionType.ComponentSection;
                    }
                    else
                    {
                        valueType = SectionType.FamilySection;
                    }

                    // The caller receives the text without brackets, and HandleFamilieSection uses
                    // it as the key.
                    line = strCompare;
                }
                else if (attributeUncleanRegEx.IsMatch(line))
                {
                    // Everything from the first "//" to the end of the line is dropped. Example:
                    // "Key = 5 // note" becomes "Key = 5 ", which HandleAttribute later trims.
                    Regex commentInStrRegEx = new Regex(@"//.*");
                    if (commentInStrRegEx.IsMatch(line))
                    {
                        string[] test = commentInStrRegEx.Split(line);
                        line = test[0];
                    }

                    valueType = SectionType.SectionAttribute;
                }
                else
                {
                    // Any line that is not a comment, a header or a name=value pair stops the
                    // whole load.
                    throw new InvalidOperationException("Unkown section type");
                }
            }

            return valueType;
        }

        private void HandleComponentSection(System.IO.StreamReader streamReader, out Dictionary<string, string> newSection)
        {
            string line;
            SectionType section;

            // Comment lines between a component header and its Name line are skipped, and the
            // first other line must be that attribute.
            do
            {
                section = ReadLineAndType(streamReader, out line);
            }
            while (section == SectionType.Comment);

            if (section == SectionType.SectionAttribute)
            {
                // The hex number from the header is not used as a key; the section is registered
                // under the Name value. A repeated Name makes Dictionary.Add throw
                // ArgumentException.
                string[] arrayStr = line.Split('=');

                string attributeName = arrayStr[0].Trim();
                string componentName = arrayStr[1].Trim();

                // The match is case-sensitive, so a line such as "name = X" throws.
                if (attributeName == "Name")
                {
                    newSection = new Dictionary<string, string>();
                    m_ComponentSections.Add(componentName, newSection);
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        private void HandleFamilieSection(string sectionName, out Dictionary<string, string> newSection)
        {
            // A repeated family header is rejected with RseException rather than merged into the
            // existing section.
            if (!m_FamilySections.ContainsKey(sectionName))
            {
                newSection = new Dictionary<string, string>();
                m_FamilySections.Add(sectionName, newSection);
            }
            else
            {
                throw new RseException(string.Format(CultureInfo.InvariantCulture, "Ini Section '{0}' already exits", sectionName));
            }
        }

        private static void HandleAttribute(string line, Dictionary<string, string> currentSection)
        {
            string[] arrayStr = line.Split('=');

            string attributeName = arrayStr[0].Trim();
            string attributeValue = arrayStr[1].Trim();

            // This throws when an attribute appears before any section header, or when the same
            // name occurs twice in one section.
            if (currentSection != null && !currentSection.ContainsKey(attributeName))
            {
                currentSection.Add(attributeName, attributeValue);
            }
            else
            {
                throw new RseException("Attribute section does not exist or the Attribute Name is allready defined.");
            }
        }

        Dictionary<string, Dictionary<string, string>> m_ComponentSections;
        Dictionary<string, Dictionary<string, string>> m_FamilySections;

        Regex commentRegEx = new Regex(@"(^\s*//.*$)");
        
        /// <summary>
        /// This matches leading whitespace only; fully blank lines never reach it because
        /// ReadLineAndType skips them first.
        /// </summary>
        Regex emptyLineRegEx = new Regex(@"(^\s+)");
        Regex sectionRegEx = new Regex(@"^\[.+\]$");
        /// <summary>
        /// The name part may hold letters, digits, underscore, space, slash, asterisk and hyphen
        /// before the equals sign.
        /// </summary>
        Regex attributeUncleanRegEx = new Regex(@"^[0-9a-zA-Z_ /\*\-]+\s*=.*$");
    }
}
