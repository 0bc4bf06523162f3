using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Represents an openness branch reference.
    /// 
    /// this is the representation of the branch reference xml element. 
    /// </summary>    
    public class BranchRefAttributesOpns
    {
        /// <summary>
        /// Represents the branches unique ID 
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// Determines if the In variable is defined
        /// </summary>
        public bool IsInDefined { get; set; }

        /// <summary>
        /// Gets or sets the In of the variable
        /// </summary>
        public int In { get; set; }

        /// <summary>
        /// Determines if the Out variable is defined
        /// </summary>
        public bool IsOutDefined { get; set; }

        /// <summary>
        ///  Gets or sets the Out of the variable
        /// </summary>
        public int Out { get; set; }

        /// <summary>
        /// Import the given xml structure representing the openness branch reference attributes into
        /// the current branch reference attributes openness object.
        /// </summary>
        /// <param name="xmlReader">reference to xml input stream</param>        
        /// <returns>returns the openness branch reference attributes itself</returns>
        public static BranchRefAttributesOpns Import(XmlReader xmlReader, string parentUid)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            BranchRefAttributesOpns result = new BranchRefAttributesOpns();

            string number = xmlReader.GetAttribute("Number");
            if (string.IsNullOrEmpty(number))
            {
                throw new Automation.CommonServices.UserException(
                        "FeedbackOpenness",
                        "Openness_FeedBack_MissingMandatoryAttribute",
                        new List<MultilingualText>
                        {
                            "Number",
                            "BranchRef",
                            parentUid
                        }.ToArray());
            }

            parentUid = number;

            int numberValue;
            if (!Int32.TryParse(number, out numberValue))
            {
                // Like the missing-attribute case, this feedback is given parentUid as context,
                // which now holds the number.
                OpnsStaticHelper2.ThrowWrongTypeException("Number", typeof(Int32).ToString(), number, parentUid);
            }

            result.Number = numberValue;

            string inRef = xmlReader.GetAttribute("In");
            int inRefValue;
            // A non-numeric In is ignored silently instead of reported, so the reference just has
            // no source.
            if (!string.IsNullOrEmpty(inRef) && (Int32.TryParse(inRef, out inRefValue)))
            {
                result.IsInDefined = true;
                result.In = inRefValue;
            }

            string outRef = xmlReader.GetAttribute("Out");
            int outRefValue;
            // A non-numeric Out is also ignored silently and leaves IsOutDefined false.
            if (!string.IsNullOrEmpty(outRef) && (Int32.TryParse(outRef, out outRefValue)))
            {
                result.IsOutDefined = true;
                result.Out = outRefValue;
            }

            return result;
        }
        
        /// <summary>
        ///  Fills a branch objects with the given domain model branch object values.
        /// </summary>
        /// <param name="number">the branch number value</param>
        /// <param name="inRef">optional; node instance id (<i>not</i> branch instance id!) of source of reference</param>
        /// <param name="outRef">optional; node instance id (<i>not</i> branch instance id!) of target of reference</param>
        /// <returns>this method returns a new create branch openness object</returns>
        public static BranchRefAttributesOpns Fill(int number, int? inRef = null, int? outRef = null)
        {
            BranchRefAttributesOpns refOpns = new BranchRefAttributesOpns();
            refOpns.Number = number;
            // Zero is a valid identifier here, so only HasValue marks an optional reference as
            // present.
            if (inRef.HasValue)
            {
                refOpns.In = inRef.Value;
                refOpns.IsInDefined = true;
            }

            if (outRef.HasValue)
            {
                refOpns.Out = outRef.Value;
                refOpns.IsOutDefined = true;
            }

            return refOpns;
        }

        /// <summary>
        /// Exports the openness branch reference attributes information as xml to the given xml output stream.
        /// </summary>
        /// <param name="xmlWriter">reference to xml output stream</param>
        /// <param name="flags">openness export flags</param>
        /// <param name="branchRefAttributeOpns">the branch ref attributes openness representation</param>
        public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, BranchRefAttributesOpns branchRefAttributeOpns)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }
            if (branchRefAttributeOpns == null)
            {
                throw new ArgumentNullException("branchRefAttributeOpns");
            }

            xmlWriter.WriteAttributeString("Number", branchRefAttributeOpns.Number.ToString());
            // In and Out are written only when defined, so an imported reference without them
            // exports without them.
            if (branchRefAttributeOpns.IsInDefined)
            {
                xmlWriter.WriteAttributeString("In", branchRefAttributeOpns.In.ToString());
            }

            if (branchRefAttributeOpns.IsOutDefined)
            {
                xmlWriter.WriteAttributeString("Out", branchRefAttributeOpns.Out.ToString());
            }
        }
    }
}
