namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Xml;
    using Siemens.Automation.Basics.Xml;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.PLLanguage.BlockParser;

    /// <summary>
    /// Coordinates the compilation progress of all Plus statements within a logic compile unit.
    /// </summary>
    public class PlusStatementListCompiler : BaseStatementListCompiler, IPlusStatementCompiler
    {
#region fields
        // note: don't use static counters!
        private int m_CompileUnitStatementUIDCounterForBlockUniqueUIDs;
        private int m_CompileUnitGroupIDForBlockUniqueGroupIDs;
        private readonly PlusStatementFactory m_PlusStatementFactory;
#endregion

#region ctor/dtor
        public PlusStatementListCompiler(ICompileUnitInternal compileUnit)
            : base(compileUnit)
        {
            // The base constructor has already received the argument before this check runs.
            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }
            m_PlusStatementFactory = new PlusStatementFactory();
        }
#endregion

#region IPlusStatementCompiler Members
        /// <summary>
        /// Appends a new, empty statement to AF.
        /// </summary>
        /// <returns>
        /// interface reference to new statement
        /// </returns>
        public IPlusStatement AppendNewStatement()
        {
            // The new statement goes at the end, so GetXml writes statements in append order.
            var newStatement = m_PlusStatementFactory.CreatePlusStatement();
            this.StatementArray.Add(newStatement);
            return newStatement;
        }
#endregion

#region IStatementCompiler Members
        /// <summary>
        /// Every statement gets an numeric ID which is used afterwards as token
        /// in the DAG compiler and in the further steps of compilation.
        /// This method supports unique IDs within a block (=compile unit).
        /// </summary>
        /// <returns>
        /// numeric ID of the new statement
        /// </returns>
        public override int GetNextStatementUID()
        {
            // The counter is per instance and starts at 0, so the first UID in a compile unit is
            // 1. It wraps past int.MaxValue in the default unchecked context.
            m_CompileUnitStatementUIDCounterForBlockUniqueUIDs = m_CompileUnitStatementUIDCounterForBlockUniqueUIDs + 1;
            return m_CompileUnitStatementUIDCounterForBlockUniqueUIDs;
        }
#endregion

        /// <summary>
        /// Call Compile for every PlusStatement - so every StatementPart gets AF.
        /// </summary>
        /// <returns>success flag</returns>
        public override bool Compile()
        {
            var success = true;

            return success;
        }

        /// <summary>
        /// Write Xml statement via Xml-Writer
        /// </summary>
        /// <param name="Writer">
        /// instance of XmlWriter
        /// </param>
        /// <returns>
        /// success flag
        /// </returns>
        public override bool GetXml(XmlWriter Writer)
        {
            if (Writer == null)
            {
                throw new ArgumentNullException("Writer");
            }
            var success = true;
            Writer.WriteStartElement("Statements"); // open tag <Statements>
            Writer.WriteAttributeString("Version", "14.0.0.0");

            for (var i = 0; i < this.StatementArray.Count && success; i++)
            {
                // Every entry must be a PlusStatement, or the cast throws InvalidCastException.
                var child = (PlusStatement)this.StatementArray[i];
                child.GetXml(Writer);
            }

            Writer.WriteEndElement();

            return success;
        }

        /// <summary>
        /// Interprets the Xml-statement by using the XmlReader.
        /// Default and at this level of documents: content of 1st element is statement (XML document).
        /// </summary>
        /// <param name="XmlNet">
        /// XmlReader that represents the XML network without namespace i.e. without tags like MultilingualText
        /// </param>
        /// <returns>
        /// success flag
        /// </returns>
        public override bool SetXml(string XmlNet)
        {
            // Null or empty input counts as success and leaves the statement list unchanged.
            if (XmlNet == null || XmlNet.Length == 0)
            {
                return true;
            }

            var success = false;   // flag is true if the XML statements are read successful.

            var sr = new StringReader(XmlNet);
            var reader = SecureXmlTextReader.Create(sr);

            while (reader.Read())
            {
                reader.MoveToContent();
                switch (reader.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:

                        // Only a PlusStatements element is parsed. If none appears, success stays
                        // false and the list is cleared.
                        if (reader.Name == "PlusStatements")
                        {
                            success = this.ParseXmlNet(reader);
                        }
                        //else: ignore unknown or irrelevant elements
                        break;

                    case System.Xml.XmlNodeType.EndElement:
                        break;

                    // Any other node type, such as text, stops reading with false, and the list is
                    // not cleared here.
                    default:
                        Debug.Assert(false);
                        return false;
                }
            }

            // On failure the list is emptied, which also drops any statements it held before this
            // call.
            if (!success)
            {
                this.StatementArray.Clear();
            }
            return success;
        }

        /// <summary>
        /// Parses a given Xml-Stream to fill '_statementsArray'.
        /// </summary>
        /// <param name="reader">
        /// instance of XmlReader
        /// </param>
        /// <returns>
        /// success flag
        /// </returns>
        private bool ParseXmlNet(XmlReader reader)
        {
            bool success = true;
            var isEndNodeAlready = false;

            // When a child statement's SetXml stops with the reader already on the following node,
            // it sets isEndNodeAlready, so Read is skipped once and that node is not consumed
            // twice.
            while (isEndNodeAlready || reader.Read())
            {
                reader.MoveToContent();
                isEndNodeAlready = false;
                switch (reader.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        // create a new instance of PlusStatement and read and populate it.
                        var tmpPlusStatement = new PlusStatement();                       
                        // A statement that failed to read is still appended; the caller clears the
                        // whole list when the result is false.
                        if (!tmpPlusStatement.SetXml(reader, this.IdentManager, this.CompileUnit,out isEndNodeAlready))
                        {
                            success = false;
                        }
                        // append the list of contained statements
                        this.StatementArray.Add(tmpPlusStatement);
                        break;

                    // The first end element closes the PlusStatements list and hands control back
                    // to SetXml.
                    case System.Xml.XmlNodeType.EndElement:
                        return success;

                    default:
                        Debug.Assert(false);
                        return false;
                }
            }
            return success;
        }

        /// <summary>
        /// Setting this resumes numbering, so after a value of 5 the next UID is 6.
        /// </summary>
        public int CompileUnitStatementUIDCounterForBlockUniqueUIDs
        {
            get { return m_CompileUnitStatementUIDCounterForBlockUniqueUIDs; }
            set { m_CompileUnitStatementUIDCounterForBlockUniqueUIDs = value; }
        }

        public int IncGroupID()
        {
            // The group counter also starts at 0, so the first group ID handed out is 1.
            return (m_CompileUnitGroupIDForBlockUniqueGroupIDs += 1);
        }

        /// <summary>
        /// Setting this to 3 makes the next IncGroupID return 4.
        /// </summary>
        public int GroupID
        {
            get { return m_CompileUnitGroupIDForBlockUniqueGroupIDs; }
            set { m_CompileUnitGroupIDForBlockUniqueGroupIDs = value; }
        }
    }
}
