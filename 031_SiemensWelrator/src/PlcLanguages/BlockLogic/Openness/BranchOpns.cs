using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements;

    /// <summary>
    /// Represents an openness graph branch.
    /// </summary>
    /// <remarks>
    /// A branch represents a path from one graph node to another.
    /// </remarks>
    public class BranchOpns
    {
        /// <summary>
        /// Represents literally the branch data
        /// </summary>
        /// <remarks>See branch attributes for more information</remarks>
        public BranchAttributesOpns Attributes { get; set; }

        /// <summary>
        /// Imports all branch elements into the given branch list
        /// </summary>
        /// <param name="xmlReader">a reader to openness xml data</param>
        /// <param name="branchList"></param>
        /// <param name="parentUId"></param>
        public static void Import(XmlReader xmlReader, IList<BranchOpns> branchList, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }
            if (branchList == null)
            {
                throw new ArgumentNullException("branchList");
            }

            // The first Read moves from the container element to its first child, which is
            // expected to be a Branch. A container with no Branch children adds nothing.
            xmlReader.Read();
            while (xmlReader.Name.Equals("Branch"))
            {
                // Each branch is parsed from its own subtree reader so that the attribute parser
                // cannot move the outer reader past the element.
                XmlReader reader = xmlReader.ReadSubtree();
                reader.MoveToContent();
                branchList.Add(BranchOpns.Import(reader, parentUId));
                // Skip moves the outer reader past the whole Branch element, whatever the subtree
                // reader consumed. The loop stops at the first element that is not a Branch.
                xmlReader.Skip();
            }
        }

        /// <summary>
        /// Import the given xml structure representing the openness branch into
        /// the current branch openness object.
        /// </summary>
        /// <param name="xmlReader">reference to xml input stream</param>
        /// <returns>returns the openness branch itself</returns>
        public static BranchOpns Import(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }
         
            BranchOpns branch = new BranchOpns();
            branch.Attributes = BranchAttributesOpns.Import(xmlReader, parentUId);

            return branch;
        }

        /// <summary>
        /// Creates a domain graph sequence element with all its branches representation which are
        /// described by the openness branch object within the branch list.
        /// The representation is collected within the given sequence parameter. Thus it is assumed 
        /// the sequence described here connect two existing graph nodes.
        /// </summary>
        /// <param name="sequence">this sequences gets extended by all new branches described by the 
        /// openness branch object within the branch list</param>
        /// <param name="branchList">the openness branch objects which are to be representated by the given
        /// sequence domain object</param>
        /// <param name="parentUId"> UId of the parent item (used for exceptions)</param>
        public static void Create(ISequence sequence, IList<BranchOpns> branchList, string parentUId)
        {
            if (sequence == null)
            {
                throw new ArgumentNullException("sequence");
            }

            if (branchList == null)
            {
                throw new ArgumentNullException("branchList");
            }

            // Branches are added to the sequence in list order.
            foreach (BranchOpns branchOpns in branchList)
            {
                sequence.AddBranch(
                    branchOpns.Attributes.Number,
                    branchOpns.Attributes.Type,
                    branchOpns.Attributes.Cardinality);
            }
        }

        /// <summary>
        /// Fills a branch objects with the given domain model branch object values.
        /// </summary>
        /// <param name="branch">the domain model branch representation</param> 
        /// <returns>this method returns a new create branch openness object</returns>
        public static BranchOpns Fill(IBranch branch)
        {
            if (branch == null)
            {
                throw new ArgumentNullException("branch");
            }

            BranchOpns branchOpns = new BranchOpns();
            branchOpns.Attributes = BranchAttributesOpns.Fill(branch);
            return branchOpns;
        }

        /// <summary>
        /// Fills a branch objects with the given since there can exist 
        /// more than one branch between two nodes in the domain model branch representation.
        /// </summary>
        /// <param name="branches">the domain model branch representation</param>
        /// <returns>returns a new create branch openness object list</returns>
        public static IList<BranchOpns> Fill(IList<IBranch> branches)
        {
            if (branches == null)
            {
                throw new ArgumentNullException("branches");
            }

            IList<BranchOpns> branchList = new List<BranchOpns>();
            // The null check here never fails because null was already rejected above. An empty
            // list returns an empty result.
            if (branches != null && branches.Count > 0)
            {
                foreach (IBranch branch in branches)
                {
                    branchList.Add(Fill(branch));
                }
            }

            return branchList;
        }

        /// <summary>
        /// Exports the list of given openness branch objects as xml into the given writer according to the given flags
        /// </summary>
        /// <param name="xmlWriter">the xml writer</param>                
        /// <param name="flags">the export flags</param>
        /// <param name="branchList">the openness branch objects to export</param>        
        /// <param name="language"> optional; programming language</param>
        public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, IList<BranchOpns> branchList, ProgrammingLanguage language = ProgrammingLanguage.UNDEFINED)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (branchList == null)
            {
                throw new ArgumentNullException("branchList");
            }

            // The Branches wrapper element is written even when the list is empty.
            xmlWriter.WriteStartElement("Branches");
            foreach (BranchOpns branchOpns in branchList)
            {
                BranchOpns.Export(xmlWriter, flags, branchOpns, language);
            }

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Exports the given openness branch representation as xml into the given writer according to the given flags
        /// </summary>
        /// <param name="xmlWriter">the xml writer</param>                
        /// <param name="flags">the export flags</param>
        /// <param name="branchOpns">the branch openness representation</param>    
        /// <param name="language"> optional; programming language</param>
        public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, BranchOpns branchOpns, ProgrammingLanguage language = ProgrammingLanguage.UNDEFINED)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (branchOpns == null)
            {
                throw new ArgumentNullException("branchOpns");
            }

            xmlWriter.WriteStartElement("Branch");

            // The language parameter is not used in writing the element.
            BranchAttributesOpns.Export(xmlWriter, flags, branchOpns.Attributes);

            xmlWriter.WriteEndElement();
        }
    }
}
