using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.Common
{
    /// <summary>
    /// This holds static lookup tables shared by all decorators. They are built once in the static
    /// constructor and never changed afterwards.
    /// </summary>
    internal class ValueMapper
    {
        private static IDictionary<string, string> m_SymbolToText;
        private static IDictionary<string, string> m_TextToSymbol;
        public static string s_SwitchXmlGateName;

        static ValueMapper()
        {
            // The gate name is compared ignoring case by its users.
            s_SwitchXmlGateName = "Switch";

            SetupSymbolToTextDictionary();
            // This must run after the symbol table is built, because the inverse table is derived
            // from it.
            SetupInverseDictionary();
        }

        /// <summary>
        /// Contains the mappings of comparison symbols (math. notation) to the gate function kind.
        /// </summary>
        public static IDictionary<string, string> SymbolToText
        {
            get
            {
                return m_SymbolToText;
            }
        }

        /// <summary>
        /// Contains the inversed mappings of SymbolToText, where the key contains the
        /// gate function kind and the value the math. notation (like "&lt;" etc)
        /// </summary>
        public static IDictionary<string, string> TextToSymbol
        {
            get
            {
                return m_TextToSymbol;
            }
        }

        /// <summary>
        /// Sets the SymbolToText dictionary.
        /// </summary>
        private static void SetupSymbolToTextDictionary()
        {
            // Keys are matched ignoring case. The six symbols map to GateTypeInternal names, e.g.
            // "<>" maps to "Ne".
            m_SymbolToText = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            m_SymbolToText.Add("<", GateTypeInternal.Lt.ToString());
            m_SymbolToText.Add("<=", GateTypeInternal.Le.ToString());
            m_SymbolToText.Add("==", GateTypeInternal.Eq.ToString());
            m_SymbolToText.Add("<>", GateTypeInternal.Ne.ToString());
            m_SymbolToText.Add(">=", GateTypeInternal.Ge.ToString());
            m_SymbolToText.Add(">", GateTypeInternal.Gt.ToString());
        }

        /// <summary>
        /// Sets the TextToSymbol dictionary which is the inverse of the SymbolToText dictionary
        /// </summary>
        private static void SetupInverseDictionary()
        {
            // The capacity is taken from the source table, which holds six entries.
            m_TextToSymbol = new Dictionary<string, string>(m_SymbolToText.Count, StringComparer.InvariantCultureIgnoreCase);

            foreach (KeyValuePair<string, string> kvp in m_SymbolToText)
            {
                // Add throws on a duplicate key, so every text value in SymbolToText must be
                // unique for the inverse to build.
                m_TextToSymbol.Add(kvp.Value, kvp.Key);
            }
        }
    }
}
