/*
 * Hands out statement UIds that are meant to be new. On the first GetUId call it collects every
 * integer UId attribute value from the compile unit's XML and from an optional extra XML string.
 * It then resets a CommonUIdProvider with those values, and later calls draw from it. The
 * collection runs only once, so later changes to either XML do not affect the ids handed out.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Implements the <see cref="IUIdProvider"/> interface.
    /// </summary>
    public class StatementListUIdProvider : IUIdProvider
    {
        private ICompileUnit m_CompileUnit;
        private string m_Xml;
        private ICommonUIdProvider m_CommonUIdProvider;

        #region Constructors
        public StatementListUIdProvider(ICompileUnit compileUnit, string xml = null)
        {
            m_CompileUnit = compileUnit;
            m_Xml = xml;
        }

        private void Init()
        {
            // The dictionary is keyed by the id itself, so an id found in both documents, or
            // several times in one, is passed on only once.
            var usedIDs = new Dictionary<int, int>();
            // Evaluate the ids of the original xml from the compile unit
            if (!String.IsNullOrEmpty(m_CompileUnit?.Xml))
            {
                GetUsedUIds(m_CompileUnit.Xml, usedIDs);
            }
            // The extra XML is skipped when it is null, empty or the same text as the compile
            // unit's XML. A null compile unit is tolerated through the null-conditional access.
            if (!String.IsNullOrEmpty(m_Xml) && m_Xml != m_CompileUnit?.Xml)
            {
                // Only add the ids if the xml was not part of the compile unit.
                GetUsedUIds(m_Xml, usedIDs);
            }
            m_CommonUIdProvider = new CommonUIdProvider();
            m_CommonUIdProvider.ResetAndInitialize(usedIDs.Values.ToArray());
        }

        #endregion

        #region Methods

        #region IUIdProvider Members

        /// <summary>
        /// Gets one <see cref="IBaseStatement.UId"/>.
        /// </summary>
        /// <returns>The <see cref="IBaseStatement.UId"/>.</returns>
        public int GetUId()
        {
            // m_CommonUIdProvider stays null until the first call; this check is what triggers the
            // one-time scan.
            if (m_CommonUIdProvider == null)
            {
                // Init on demand ( Performance)
                Init();
            }
            bool isResultLarge;
            // The isResultLarge flag is received but not used.
            return m_CommonUIdProvider.GetOneUId(out isResultLarge);
        }

        #endregion

        private void GetUsedUIds(string xml, Dictionary<int, int> usedIDs)
        {
            var xmlDocument = new SecureXmlDocument();
            xmlDocument.LoadXml(xml);
            // The XPath matches UId attributes on elements at any depth of the document.
            var nodeList = xmlDocument.SelectNodes("//@UId");

            foreach (XmlNode node in nodeList)
            {
                int uid;
                // Attribute values that do not parse as an int are ignored.
                if (int.TryParse(node.Value, out uid))
                {
                    usedIDs[uid] = uid;
                }
            }
        }
        #endregion
    }
}
