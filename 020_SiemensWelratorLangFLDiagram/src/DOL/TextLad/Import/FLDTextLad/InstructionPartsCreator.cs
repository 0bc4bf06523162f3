using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using DataModel = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Automation.ObjectFrame.Meta.DataPolicy;
using Siemens.Automation.DomainServices.Interfaces.Data;
using PathElement=Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Ident.Interface;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using OperandScope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.FLDTextLad
{
    /// <summary>
    /// This class is used to create FLD-InstructionParts in the network
    /// </summary>
    internal class InstructionPartsCreator : PartsCreatorBase, IInstructionPartsCreator
    {
        private readonly IFLDNet m_FLDNet;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="networkWriter">The network writer object</param>
        public InstructionPartsCreator(DataModel.IExchangeNetCurrent networkWriter, IFLDNet fldNet)
            : base(networkWriter)
        {
            m_FLDNet = fldNet;
        }

        /// <summary>
        /// This method is used to create FLD-InstructionParts in the network.
        /// </summary>
        /// <param name="instructionPartUIds">Contains a dictionary of all the FLD-InstructionPart uIds.</param>
        /// <param name="compileUnit">The compile unit object.</param>
        /// <param name="resXmlNodelist">The xml node list containing the resource properties.</param>
        public void CreateInstructionParts(Dictionary<IInstructionPart, int> instructionPartUIds, ICompileUnit compileUnit, XmlNodeList resXmlNodelist)
        {
            // Each instruction part is created, referenced and given its attributes before the
            // next one, in dictionary order.
            foreach (var instructionPart in instructionPartUIds)
            {
                // create the new FLD-part, with everything set except the instance reference
                var newPart = CreateNewPart(instructionPart.Key.Name, instructionPart.Value, compileUnit) as DataModel.IExchangeInstructionPartCurrent;

                // create the instance reference with the ident of the instance that the instruction part used including its absolute pathes 
                CreateInstanceReference(newPart, instructionPart, compileUnit);

                // create additional attributes 
                HandleAdditionalAttributes(instructionPart.Key.AdditionalAttributes, newPart, compileUnit, resXmlNodelist);
            }
        }

        /// <summary>
        /// Creates an instance reference within the specified exchange instruction part and the corresponding ID.
        /// </summary>
        /// <param name="newPart">The exchange instruction part in which the instance reference will be created.</param>
        /// <param name="instructionPart">The instruction part associated with the instance reference.</param>
        /// <param name="compileUnit">The compile unit containing the instance reference.</param>
        private void CreateInstanceReference(DataModel.IExchangeInstructionPartCurrent newPart, KeyValuePair<IInstructionPart, int> instructionPart, ICompileUnit compileUnit)
        {
            string[] pathElementNames = instructionPart.Key.GetInstanceNames();
            // Without instance names no UId is drawn and no instance reference is added.
            if (pathElementNames == null || pathElementNames.Length == 0)
                return;

            //generate instance uid by using the same counter which is used in compiler
            var instanceUId = TextLadNetworkCreationHelper.Instance.GetUId(m_FLDNet);

            // create the reference in the instance
            var instanceReference = newPart.AddInstanceReference();
            
            //convert instance operandscope
            var instanceOperandScope = TextLadNetworkCreationHelper.Instance.GetTiaOperandScope(instructionPart.Key.InstanceOperandScope);
            // A ref id of 0 is written when the factory cannot build the ident; the reference is
            // still added.
            var refId = GetInstanceIdentRefId(pathElementNames, instanceUId, instanceOperandScope, compileUnit);
            instanceReference.AddIdentRefId(refId);
            instanceReference.AddUId(instanceUId);
        }

        private int GetInstanceIdentRefId(string[] pathElementNames, int uid, OperandScope operandScope, ICompileUnit compileUnit)
        {
            ITextLadIdentFactory ladIdentFactory = TextLadIdentProvider.Instance.GetTextLadIdentFactory(compileUnit);
            PathElement[] pathElements = GetPathElements(pathElementNames, ladIdentFactory, uid);
            IIdent instructionPartInstanceIdent = ladIdentFactory.CreateIdent(pathElements, uid, operandScope);

            if (instructionPartInstanceIdent == null)
                return 0;

            return instructionPartInstanceIdent.RefId;
        }

        private PathElement[] GetPathElements(string[] pathElementNames, ITextLadIdentFactory ladIdentFactory, int uid)
        {
            // Every path element shares the instance UId, which is also handed to the literal
            // constant processing of array indices.
            PathElement[] pathElements = new PathElement[pathElementNames.Length];
            for (int index = 0; index < pathElementNames.Length; index++)
                pathElements[index] = ProcessPathElements(pathElementNames[index], ladIdentFactory, uid);

            return pathElements;
        }

        private PathElement ProcessPathElements(string pathElementName, ITextLadIdentFactory ladIdentFactory, int uid)
        {
            (string arrayName, string arrayIndicesLiteralConstant) = ExtractArrayNameAndArrayIndices(pathElementName);
            // Names that are not a simple array access, such as "tempDB" or "a[x]", become plain
            // elements without indices.
            if (string.IsNullOrEmpty(arrayName))
                return new PathElement(pathElementName, null, 0);

            //We process the literal constants of the indices inputed
            IList<int> indicesUids = ladIdentFactory.ProcessLiteralConstant(arrayIndicesLiteralConstant, uid);

            //Convert from IList<int> to int[] 
            var indicesValues = new int[indicesUids.Count];
            // The list holds the UIds returned for the index literals, copied in order; for "12,7"
            // there are two entries.
            for (int ii = 0; ii < indicesUids.Count; ii++)
                indicesValues[ii] = indicesUids[ii];

            return new PathElement(arrayName, indicesValues, 0);
        }

        // Define a method to extract the array name and array indices of a path element of an instruction part instance like '#tempDB.aStructArr.MyStruct[1].myInt16Arr[12,7]'
        // For the element 'myInt16Arr[12,7]' we will get "myInt16Arr" and the array indices "12,7"; an array index is always an integer literal constant and there can be more than 1.
        private (string arrayName, string arrayIndicesLiteralConstant) ExtractArrayNameAndArrayIndices(string input)
        {
            // Only a word name followed by comma-separated unsigned decimal indices in brackets
            // matches; spaces are allowed only after commas, and nested or negative indices do not
            // match.
            string pattern = @"^(\w+)\[(\d+(?:,\s*\d+)*)\]$";
            Match match = Regex.Match(input, pattern);

            if (match.Success)
                return (match.Groups[1].Value, match.Groups[2].Value);

            return (null, null);
        }
    }
}
