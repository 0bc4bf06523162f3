using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Represents an openness branch.
    /// 
    /// this is the representation of the branch xml element. 
    /// </summary>    
    public class BranchAttributesOpns
    {
        /// <summary>
        /// Represents the branches unique ID 
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// Represents literally the type of the branch part
        /// </summary>
        /// <remarks>For more information look into the type description</remarks>
        public BranchType Type { get; set; }

        /// <summary>
        /// Represents the number of branches allowed 
        /// </summary>
        public int Cardinality { get; set; }

        /// <summary>
        /// Import the given xml structure representing the openness branch attributes into
        /// the current branch attributes openness object.
        /// </summary>
        /// <param name="xmlReader">reference to xml input stream</param>        
        /// <returns>returns the openness branch attributes itself</returns>
        public static BranchAttributesOpns Import(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            BranchAttributesOpns result = new BranchAttributesOpns();

            string number = xmlReader.GetAttribute("Number");
            if (string.IsNullOrEmpty(number))
            {
                throw new Automation.CommonServices.UserException(
                        "FeedbackOpenness",
                        "Openness_FeedBack_MissingMandatoryAttribute",
                        new List<MultilingualText>
                        {
                            "Number",
                            "Branch",
                            parentUId
                        }.ToArray());
            }

            // From here on, feedback messages cite the branch Number instead of the parent UId.
            parentUId = number;

            int numberValue;
            if (!Int32.TryParse(number, out numberValue))
            {
                // This call is expected to throw. If it returned, Number would be stored as 0.
                OpnsStaticHelper2.ThrowWrongTypeException("Number", typeof(Int32).ToString(), number, parentUId);
            }

            result.Number = numberValue;
            
            string type = xmlReader.GetAttribute("Type");
            if (string.IsNullOrEmpty(type))
            {
                throw new Automation.CommonServices.UserException(
                        "FeedbackOpenness",
                        "Openness_FeedBack_MissingMandatoryAttribute",
                        new List<MultilingualText>
                        {
                            "Type",
                            "Branch",
                            parentUId
                        }.ToArray());
            }

            BranchType typeValue;
            // Enum.TryParse is case-sensitive here and also accepts numeric strings, so "5" parses
            // even if 5 is not a defined BranchType.
            if (!Enum.TryParse(type, out typeValue))
            {
                throw new Automation.CommonServices.UserException(
                            "FeedbackOpenness",
                            "Openness_FeedBack_WrongType",
                            new List<MultilingualText>
                            {
                                "Type",
                                "BranchType",
                                type,
                                parentUId
                            }.ToArray()); 
            }

            result.Type = typeValue;
            
            string cardinality = xmlReader.GetAttribute("Cardinality");
            if (string.IsNullOrEmpty(cardinality))
            {
                throw new Automation.CommonServices.UserException(
                        "FeedbackOpenness",
                        "Openness_FeedBack_MissingMandatoryAttribute",
                        new List<MultilingualText>
                        {
                            "Cardinality",
                            "Branch",
                            parentUId
                        }.ToArray()); 
            }

            int cardinalityValue;
            if (!Int32.TryParse(cardinality, out cardinalityValue))
            {
                // As with Number, an unparsable Cardinality is reported through the helper with
                // the branch number as context.
                OpnsStaticHelper2.ThrowWrongTypeException("Cardinality", typeof(Int32).ToString(), cardinality, parentUId);
            }

            result.Cardinality = cardinalityValue;

            return result;
        }

        /// <summary>
        ///  Fills a branch objects with the given domain model branch object values.
        /// </summary>
        /// <param name="branch">the domain model branch representation</param>
        /// <returns>this method returns a new create branch openness object</returns>
        public static BranchAttributesOpns Fill(IBranch branch)
        {
            if (branch == null)
            {
                throw new ArgumentNullException("branch");
            }

            BranchAttributesOpns branchOpns = new BranchAttributesOpns();
            branchOpns.Number = branch.Number;
            branchOpns.Type = branch.Type;
            branchOpns.Cardinality = branch.Cardinality;
            
            return branchOpns;
        }

        /// <summary>
        /// Exports the openness branch information as xml to the given xml output stream.
        /// </summary>
        /// <param name="xmlWriter">reference to xml output stream</param>        
        /// <param name="flags">openness export flags</param>
        /// <param name="branchAttributeOpns">the branch attributes openness representation for openness block or fragment export purposes.</param>
        public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, BranchAttributesOpns branchAttributeOpns)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }
            if (branchAttributeOpns == null)
            {
                throw new ArgumentNullException("branchAttributeOpns");
            }

            // The enum is written by name and the integers in the current culture's format, so
            // Import can read them back.
            xmlWriter.WriteAttributeString("Number", branchAttributeOpns.Number.ToString());
            xmlWriter.WriteAttributeString("Type", branchAttributeOpns.Type.ToString());
            xmlWriter.WriteAttributeString("Cardinality", branchAttributeOpns.Cardinality.ToString());
        }
    }
}
