/*
 * Holds the fixed short codes used to write storage data to XML and read it back, for section,
 * accessibility and parameter area. For each enum, one dictionary maps the value to its code and a
 * second maps the code back to the value. Only the forward maps are written out by hand. The
 * constructor builds the reverse maps from them, so adding one forward entry makes a value both
 * writable and readable. The readers and the writer index these maps directly through the shared
 * Instance. A value or code missing from a map throws KeyNotFoundException from the dictionary
 * indexer.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;


namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    /// <summary> Helper class to map a string to SectionType and vice versa </summary>
    internal class WelratorStorageXmlStorageHelper
    {
        private WelratorStorageXmlStorageHelper()
        {
            // The reverse maps start empty and are filled at the end of the constructor. They use
            // the default string comparer, so codes are case-sensitive: "i" does not read as In.
            String2Section = new Dictionary<string, Section>();
            Section2String = new Dictionary<Section, string>
                             {
                                 {Section.NONE, "U"},
                                 {Section.In, "I"},
                                 {Section.Out, "O"},
                                 {Section.InOut, "IO"},
                                 {Section.Static, "S"},
                                 {Section.Data, "D"},
                                 {Section.Return, "R"},
                                 {Section.Param, "OP"},
                                 {Section.Nesting, "N"},
                                 {Section.Cond, "C"},
                             };


            String2Acc = new Dictionary<string, Accessibility>();
            Acc2String = new Dictionary<Accessibility, string>
                         {
                             {Accessibility.Public, "P"},
                             {Accessibility.Internal, "INT"},
                             {Accessibility.Protected, "PRO"},
                             {Accessibility.Private, "PRI"},
                         };


            String2Pa = new Dictionary<string, ParameterArea>();
            Pa2String = new Dictionary<ParameterArea, string>
                        {
                            {ParameterArea.Undef, "undef"},
                            {ParameterArea.Const, "C"},
                            {ParameterArea.Reg, "R"},
                            {ParameterArea.Variable, "V"},
                            {ParameterArea.Temp, "T"},
                            {ParameterArea.None, "N"},
                        };

            // fill reverse maps
            foreach (var entry in Section2String)
            {
                // Indexer assignment means a code repeated within one forward map would not throw;
                // the later enum value would win. The codes R, C and N appear in both the section
                // and parameter-area tables, but each table has its own reverse map, so they do
                // not clash.
                String2Section[entry.Value] = entry.Key;
            }

            foreach (var entry in Acc2String)
            {
                String2Acc[entry.Value] = entry.Key;
            }

            foreach (var entry in Pa2String)
            {
                String2Pa[entry.Value] = entry.Key;
            }
        }

        internal IDictionary<string, Section> String2Section { get; private set; }
        internal IDictionary<Section, string> Section2String { get; private set; }

        internal IDictionary<string, Accessibility> String2Acc { get; private set; }
        internal IDictionary<Accessibility, string> Acc2String { get; private set; }

        internal IDictionary<string, ParameterArea> String2Pa { get; private set; }
        internal IDictionary<ParameterArea, string> Pa2String { get; private set; }


        /// <summary>
        /// The static initializer creates this before the class is first used, and the private
        /// constructor makes it the only instance.
        /// </summary>
        internal static WelratorStorageXmlStorageHelper Instance = new WelratorStorageXmlStorageHelper();
    }
}
