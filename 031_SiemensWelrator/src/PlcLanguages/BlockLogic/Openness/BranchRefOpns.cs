using System;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    using Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements;

    /// <summary>
    /// Represents an openness branch.
    /// 
    /// This element is used within the graph network model to connect two nodes.
    /// </summary>    
    public class BranchRefOpns : IConnectableOpns
    {
        /// <summary>
        /// The branch ID
        /// </summary>
        public int Number { get { return this.Attributes.Number; } }
        
        /// <summary>
        /// Implements branches connectable type
        /// </summary>
        public ConnectionNodeType NodeType { get { return ConnectionNodeType.Branch; } }

        /// <summary>
        /// Represents provided attributes like ID 
        /// </summary>
        public BranchRefAttributesOpns Attributes { get; set; }

        /// <summary>
        /// Import the given xml structure representing the openness branch reference after the 
        /// reader has been moved to branch reference element content into
        /// the current branch openness object.
        /// </summary>
        /// <param name="xmlReader">reference to xml input stream</param>
        /// <returns>returns the openness branch itself</returns>
        public static BranchRefOpns Import(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }
            
            // This skips whitespace or declarations so that the attributes are read from the
            // BranchRef element itself.
            xmlReader.MoveToContent();

            BranchRefOpns result = new BranchRefOpns();

            result.Attributes = BranchRefAttributesOpns.Import(xmlReader, parentUId);

            return result;
        }

        /// <summary>
        ///  Fills a branch objects with the given domain model branch reference object values.
        /// </summary>
        /// <param name="branch">the domain model branch representation</param>
        /// <param name="inRef">optional; node instance id (<i>not</i> branch instance id!) of source of reference</param>
        /// <param name="outRef">optional; node instance id (<i>not</i> branch instance id!) of target of reference</param>        
        /// <returns>this method returns a new create branch reference openness object</returns>
        public static BranchRefOpns Fill(IBranch branch, int? inRef = null, int? outRef = null)
        {
            if (branch == null)
            {
                throw new ArgumentNullException("branch");
            }

            BranchRefOpns result = new BranchRefOpns();
            // In and Out are node identifiers, not branch numbers, and each is written only if
            // supplied.
            result.Attributes = BranchRefAttributesOpns.Fill(branch.Number, inRef, outRef);

            return result;
        }

        /// <summary>
        /// Exports the openness branch information as xml to the given xml output stream.
        /// </summary>
        /// <param name="xmlWriter">reference to xml output stream</param>        
        /// <param name="flags">openness export flags</param>
        /// <param name="branchRefOpns">the branch reference openness representation for openness block or fragment export purposes.</param>
        public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, BranchRefOpns branchRefOpns)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }
            if (branchRefOpns == null)
            {
                throw new ArgumentNullException("branchRefOpns");
            }

            xmlWriter.WriteStartElement("BranchRef");
            BranchRefAttributesOpns.Export(xmlWriter, flags, branchRefOpns.Attributes);
            xmlWriter.WriteEndElement();
        }
    }
}
