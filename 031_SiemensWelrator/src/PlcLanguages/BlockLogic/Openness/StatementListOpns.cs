/*
 * Holds an STL statement list as StlStatementOpns objects. It supports import from XML, export to
 * a namespaced StatementList element, a Fill from the statement data model, copying and equality.
 * Import accepts only StlStatement children, parsing each from its own subtree, and throws on any
 * other start element. Language defaults to STL and is neither read from nor written to XML, but
 * it decides GetHashCode and takes part in Equals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    public class StatementListOpns : IOpnsClass
    {
        public ProgrammingLanguage Language { get; set; }
        
        public IList<StlStatementOpns> OpnsStatements { get; set; }

        public IOpnsAttribute Attributes { get; set; }
        
        #region C'tor

        public StatementListOpns()
        {
            Clear();
        }

        /// <summary>
        /// The given list is stored by reference, not copied, so later changes to it show in this
        /// object.
        /// </summary>
        public StatementListOpns(IList<StlStatementOpns> opnsStatements)
            : this()
        {
            OpnsStatements = opnsStatements;
        }

        /// <summary>
        /// Clones each statement into a new list, so the copy shares no statement objects with the
        /// source. A null source list leaves the empty list set by Clear, and Attributes stays
        /// null.
        /// </summary>
        public StatementListOpns(StatementListOpns opns)
            : this()
        {
            if (opns == null)
            {
                throw new ArgumentNullException(nameof(opns));
            }

            Language = opns.Language;
            if (opns.OpnsStatements != null)
            {
                this.OpnsStatements = new List<StlStatementOpns>();
                foreach (var statement in opns.OpnsStatements)
                {
                    this.OpnsStatements.Add((StlStatementOpns)statement.Clone());
                }
            }
        }

        /// <summary>
        /// Parses straight from the reader with an empty parentUId, so errors raised on this path
        /// carry no parent UId.
        /// </summary>
        public StatementListOpns(XmlReader xmlReader, ProgrammingLanguage language = ProgrammingLanguage.STL)
            : this()
        {
            this.Import(xmlReader, language, "");
        }

        #endregion C'tor

        #region Interface ICommonOpns Implementation (from IOpnsClass)

        // Clear Method
        public virtual void Clear()
        {
            // Resets to an empty statement list and STL, the state every constructor starts from.
            this.Attributes = null;
            this.OpnsStatements = new List<StlStatementOpns>();
            this.Language = ProgrammingLanguage.STL; // Not from xml, is an openns switch only!;
        }

        // Import from xml
        public virtual void Import(XmlReader xmlReader, ProgrammingLanguage language = ProgrammingLanguage.STL, string parentUId = "", object extraParams = null)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }

            this.Language = language;
            bool bAlreadyClosed = false;
            // bAlreadyClosed is set after Skip has already advanced the reader, so the next pass
            // must not call Read; otherwise the node Skip landed on would be missed.
            while (bAlreadyClosed || xmlReader.Read())
            {
                bAlreadyClosed = false;
                if (xmlReader.IsStartElement())
                {
                    if (xmlReader.Name == "StlStatement")
                    {
                        // Create new XmlReader for a subtree
                        var subXmlReader = xmlReader.ReadSubtree();
                        subXmlReader.MoveToContent();
                        // Statements are appended in document order after any already present,
                        // since Import does not clear the list first.
                        StlStatementOpns statementOpns = new StlStatementOpns(subXmlReader, parentUId);
                        this.OpnsStatements.Add(statementOpns);
                        bAlreadyClosed = true;
                        xmlReader.Skip();
                    }
                    if (bAlreadyClosed == false)
                    {
                        throw new Automation.CommonServices.UserException("FeedbackOpenness",
                            "Opns_Fbk_NotSupportedTagOrAttr", (MultilingualText)xmlReader.Name, (MultilingualText)parentUId);
                    }
                }
            }
        }
        
        // Export to xml
        public virtual void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException(nameof(xmlWriter));
            }
            // GetLatestValidSchemaVersion supplies the element's namespace URI, so each statement
            // is written inside that namespace.
            xmlWriter.WriteStartElement("StatementList", GetLatestValidSchemaVersion());
            foreach (StlStatementOpns stlStatement in this.OpnsStatements)
            {
                stlStatement.Export(xmlWriter, flags);
            }
            xmlWriter.WriteEndElement(); // </StatementList>
        }

        // Gets the latest valid version for StatementList. 
        internal static string GetLatestValidSchemaVersion()
        {
            // Openness the same (V5), no changes
            return "http://www.plc-vendor.example/automation/Openness/SW/NetworkSource/StatementList/v5";
        }
        
        /// <summary>
        /// Creates one StlStatementOpns per statement, in order, using the same createDependency;
        /// Language stays STL from Clear.
        /// </summary>
        internal static StatementListOpns Fill(IStatementDataListEOM statementDataList,
            CreateDependency createDependency)
        {
            if (statementDataList == null)
            {
                throw new ArgumentNullException(nameof(statementDataList));
            }
            if (createDependency == null)
            {
                throw new ArgumentNullException(nameof(createDependency));
            }
            var statementList = new StatementListOpns();
            foreach (IStatementDataEOM statementDataEOM in statementDataList.Statements)
            {
                StlStatementOpns stlStatementOpns = StlStatementOpns.Fill(createDependency, statementDataEOM);
                statementList.OpnsStatements.Add(stlStatementOpns);
            }
            return statementList;
        }

        public virtual object Clone()
        {
            return new StatementListOpns(this);
        }

        public virtual bool Equals(object obj, bool isImport)
        {
            // A safe cast, so a foreign type yields false; the lists below are copied into
            // List instances for the comparison.
            StatementListOpns other = obj as StatementListOpns;
            if (other == null)
            {
                return false;
            }

            // Uses non-short-circuit &, so the statement lists are compared even when Language
            // differs. ?.ToList() passes null through for a null list.
            bool ret =
                (this.Language == other.Language) 
                & OpnsStaticHelper2.AreObjectsEquals(this.OpnsStatements?.ToList(), other.OpnsStatements?.ToList())
                ;
                return ret;
        }

        #endregion Interface ICommonOpns Implementation (from IOpnsClass)

        #region Overrides for IOpnsClass

        public override bool Equals(object other)
        {
            return this.Equals(other, false);
        }

        /// <summary>
        /// Only Language feeds the hash, so objects that are equal, which must share Language, get
        /// equal hashes whatever their statements.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Language.GetHashCode();
        }

        #endregion Overrides for IOpnsClass
    }
}
