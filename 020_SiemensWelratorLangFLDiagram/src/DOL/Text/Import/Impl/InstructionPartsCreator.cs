/*
 * Turns a parsed instruction part into an exchange part on the network writer and, when the part
 * is written as an instruction part and instance names are given, attaches an instance reference
 * to it. CreateInstructionPart builds the part through the shared base, then adds the instance
 * reference, then applies the additional attributes. The instance path is resolved one name at a
 * time. Each name is either a plain identifier or an array access whose literal indices the text
 * ident factory evaluates. The resulting path elements become one ident, and its RefId is stored
 * on the reference.
 */
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.ResourceHandling.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Text.RegularExpressions;
using Siemens.Welrator.Lang.DBE;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Impl
{
    internal class InstructionPartsCreator : PartsCreatorBase, IInstructionPartsCreator
    {
        /// <summary>
        /// Network used only to draw a fresh UId for the instance reference.
        /// </summary>
        private readonly IFLDNet m_FLDNet;

        public InstructionPartsCreator(
            IExchangeNetCurrent networkWriter,
            IFLDNet fldNet
        ) : base(networkWriter)
        {
            m_FLDNet = fldNet;
        }

        public void CreateInstructionPart(
            IInstructionPart instructionPart,
            int uId,
            ICompileUnit compileUnit,
            MultiLingualTexts MultiLingualTexts)
        {
            // The cast yields null when CreateNewPart returns a plain part because the instruction
            // ident was not valid; no instance reference is then added to it.
            var newPart = CreateNewPart(instructionPart.Name, uId, compileUnit);
            CreateInstanceReference(newPart as IExchangeInstructionPartCurrent, instructionPart, uId, compileUnit);
            // Attributes are applied to the part returned by the base whether or not an instance
            // reference was added.
            HandleAdditionalAttributes(instructionPart.AdditionalAttributes, newPart, compileUnit, MultiLingualTexts);
        }

        private void CreateInstanceReference(
            IExchangeInstructionPartCurrent newPart,
            IInstructionPart instructionPart,
            int uId,
            ICompileUnit compileUnit
        )
        {
            string[] pathElementNames = instructionPart.GetInstanceNames();
            // A part without instance names, or one that is not an instruction part, gets no instance
            // reference at all, so nothing is added to the part for it.
            if (newPart == null || pathElementNames == null || pathElementNames.Length == 0)
            {
                return;
            }

            // The instance reference gets its own UId from the network, separate from the part's
            // uId passed in.
            int instanceUId = TextFldNetworkCreationHelper.Instance.GetUId(m_FLDNet);
            IExchangeReferenceCurrent instanceReference = newPart.AddInstanceReference();
            OperandScope operandScope = TextFldNetworkCreationHelper.Instance.GetTiaOperandScope(instructionPart.InstanceOperandScope);
            // The ident is created with the instance UId, so the ident and the reference carry the
            // same number.
            int instanceIdentRefId = GetInstanceIdentRefId(pathElementNames, instanceUId, operandScope, compileUnit);
            instanceReference.AddIdentRefId(instanceIdentRefId);
            instanceReference.AddUId(instanceUId);
        }

        private int GetInstanceIdentRefId(
            string[] pathElementNames,
            int uid,
            OperandScope operandScope,
            ICompileUnit compileUnit)
        {
            var textFldIdentFactory = TextFldIdentProvider.Instance.GetTextFldIdentFactory(compileUnit);

            PathElement[] pathElements = GetPathElements(pathElementNames, textFldIdentFactory, uid);

            IIdent ident = textFldIdentFactory.CreateIdent(pathElements, uid, operandScope);
            // A null ident is recorded as RefId 0 instead of failing.
            return ident == null ? 0 : ident.RefId;
        }

        private PathElement[] GetPathElements(
            string[] pathElementNames,
            ITextFldIdentFactory ladIdentFactory,
            int uid
        )
        {
            // One path element per name, kept in the same order as the names.
            var pathElements = new PathElement[pathElementNames.Length];
            for (int i = 0; i < pathElementNames.Length; i++)
            {
                pathElements[i] = ProcessPathElements(pathElementNames[i], ladIdentFactory, uid);
            }

            return pathElements;
        }

        private PathElement ProcessPathElements(string pathElementName, ITextFldIdentFactory ladIdentFactory, int uid)
        {
            var (arrayName, arrayIndices) = ExtractArrayNameAndArrayIndices(pathElementName);

            // A name that is not an array access, such as "Motor" or "Arr[i]", becomes a path
            // element holding the whole name unchanged.
            if (string.IsNullOrEmpty(arrayName))
            {
                return new PathElement(pathElementName);
            }

            // The index text, such as "1, 2", is evaluated by the ident factory, and each result
            // is copied into an int array in order.
            var calculatedIndices = ladIdentFactory.ProcessLiteralConstant(arrayIndices, uid);
            var indices = new int[calculatedIndices.Count];
            for (int i = 0; i < calculatedIndices.Count; i++)
            {
                indices[i] = calculatedIndices[i];
            }

            return new PathElement(arrayName, indices);
        }

        private (string, string) ExtractArrayNameAndArrayIndices(string input)
        {
            // Matches a word followed by brackets holding one or more decimal literals separated
            // by commas, with optional spaces only after a comma. For "Arr[3, 4]", group 1 is
            // "Arr" and group 2 is "3, 4". A space after the opening bracket or before a comma
            // makes the match fail.
            string pattern = @"^(\w+)\[(\d+(?:,\s*\d+)*)\]$";
            Match match = Regex.Match(input, pattern);

            if (match.Success)
            {
                return (match.Groups[1].Value, match.Groups[2].Value);
            }

            // No match yields two nulls, which the caller treats as a plain name.
            return (null, null);
        }
    }
}
