using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects.Verification;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.ResourceHandling.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.FLDTextLad
{
    /// <summary>
    /// Base class for part creators; derived classes supply the network writer through the
    /// protected constructor and use the two protected methods.
    /// </summary>
    internal class PartsCreatorBase
    {
        public const string c_ElementMlc = "S7_MLC";

        /// <summary>
        /// Every part this class creates is appended through this writer, by AddPart or
        /// AddInstructionPart.
        /// </summary>
        private readonly IExchangeNetCurrent m_NetworkWriter;

        protected PartsCreatorBase(IExchangeNetCurrent networkWriter)
        {
            m_NetworkWriter = networkWriter;
        }

        /// <summary>
        /// Returns a part that already has its uid, gate name and a default comment id of 0. A null
        /// ident from the factory counts as invalid, so it produces a plain part with no ref id.
        /// </summary>
        protected IExchangePartCurrent CreateNewPart(string partName, int uid, ICompileUnit compileUnit)
        {
            var instructionIdentRefId = GetInstructionIdentRefId(partName, uid, compileUnit);
            // Only the Internal ident state selects an instruction part; any other state, or a
            // null ident, selects a plain part.
            var isInstructionValid = instructionIdentRefId?.IdentState == IdentStates.Internal;
            var newPart = CreatePart(isInstructionValid, uid, partName);
            // The ref id is written only when the part is an instruction part and the ident
            // supplied a value.
            AddInstructionIdentRefIdIfApplicable(newPart, instructionIdentRefId?.RefId);
            return newPart;
        }

        protected void HandleAdditionalAttributes(IAdditionalAttributes additionalAttributes, IExchangePartCurrent newPart, ICompileUnit compileUnit, System.Xml.XmlNodeList resXmlNodelist)
        {
            newPart.AddDisableENO(additionalAttributes.DisableEno);

            AddTemplateCardinalityIfNotEmpty(additionalAttributes.TemplateCardinalities, newPart);

            AddTemplateOperationIfNotEmpty(additionalAttributes.TemplateOperations, newPart);

            AddNegationForConnectionIfNotEmpty(additionalAttributes.NegatedConnectionPinName, newPart);

            // The template type list is iterated directly, so it must not be null, unlike the
            // cardinality and operation lists.
            AddTemplateTypes(additionalAttributes.TemplateTypes, newPart, compileUnit);

            AddEnAndEnoIfInstructionPart(additionalAttributes, newPart);

            AddEquation(additionalAttributes.TemplateEquation, newPart);

            if (additionalAttributes.CurrentPartPragma.Any())
            {
                AddPartComment(additionalAttributes, newPart, compileUnit, resXmlNodelist);
            }
        }

        private IInstruction GetInstructionIdentRefId(string instructionName, int uid, ICompileUnit compileUnit)
        {
            return TextLadIdentProvider.Instance.GetTextLadIdentFactory(compileUnit).CreateInstruction(instructionName, uid);
        }

        /// <summary>
        /// Both branches end in the same uid, gate and comment-id setup, so plain and instruction
        /// parts start out identical apart from their concrete type.
        /// </summary>
        private IExchangePartCurrent CreatePart(bool isInstructionValid, int uid, string partName)
        {
            IExchangePartCurrent newPart;
            if (!isInstructionValid)
            {
                newPart = m_NetworkWriter.AddPart();
            }
            else
            {
                var instructionPart = m_NetworkWriter.AddInstructionPart();
                newPart = instructionPart;
            }

            newPart.AddUId(uid);
            newPart.AddGate(partName);
            // 0 is the default comment id; AddPartComment later adds a real id only when a
            // non-blank localized comment exists.
            newPart.AddCommentId(0);
            return newPart;
        }

        private void AddInstructionIdentRefIdIfApplicable(IExchangePartCurrent newPart, int? instructionIdentRefId)
        {
            if (newPart is IExchangeInstructionPartCurrent exchangeInstructionPartCurrent && instructionIdentRefId.HasValue)
            {
                exchangeInstructionPartCurrent.AddInstructionIdentRefId(instructionIdentRefId.Value);
            }
        }

        private void AddEquation(ITemplateEquation templateEquation, IExchangePartCurrent newPart)
        {
            if (templateEquation == null)
            {
                return;
            }

            newPart.AddEquation(templateEquation.Valid, templateEquation.Equation);
        }

        private void AddTemplateCardinalityIfNotEmpty(IList<ITemplateCardinality> templateCardinalities, IExchangePartCurrent newPart)
        {
            if (templateCardinalities == null)
            {
                return;
            }

            foreach (var templateCardinality in templateCardinalities)
            {
                newPart.AddTemplateCardinality(templateCardinality.Name, templateCardinality.Cardinality);
            }
        }

        private void AddTemplateOperationIfNotEmpty(IList<ITemplateOperation> templateOperations, IExchangePartCurrent newPart)
        {
            if (templateOperations == null)
            {
                return;
            }

            foreach (var templateOperation in templateOperations)
            {
                newPart.AddTemplateOperation(templateOperation.Name, templateOperation.Value);
            }
        }

        private void AddNegationForConnectionIfNotEmpty(string negatedConnectionPinName, IExchangePartCurrent newPart)
        {
            // An empty pin name, as judged by IsNotEmpty, leaves every connection un-negated.
            if (negatedConnectionPinName.IsNotEmpty())
            {
                newPart.AddNegationForConnection(negatedConnectionPinName);
            }
        }

        private void AddEnAndEnoIfInstructionPart(IAdditionalAttributes additionalAttributes, IExchangePartCurrent newPart)
        {
            if (newPart is IExchangeInstructionPartCurrent exchangeInstructionPartCurrent)
            {
                exchangeInstructionPartCurrent.AddEn(additionalAttributes.IsEnPinDisplayed);
                exchangeInstructionPartCurrent.AddEno(additionalAttributes.IsEnoPinDisplayed);
            }
        }

        private void AddTemplateTypes(IList<ITemplateType> templateTypes, IExchangePartCurrent newPart, ICompileUnit compileUnit)
        {
            foreach (var templateType in templateTypes)
            {
                // Each template type string is converted into a software type for the compile
                // unit's PLC before it is written with its name and auto flag.
                var swType = TextLadNetworkCreationHelper.Instance.GetStringToOperandSoftwareTypeConverter(templateType.Value, compileUnit);
                newPart.AddTemplateType(templateType.Name, swType, templateType.IsAuto);
            }
        }

        private void AddPartComment(IAdditionalAttributes additionalAttributes, IExchangePartCurrent newPart, ICompileUnit compileUnit, System.Xml.XmlNodeList resXmlNodelist)
        {
            // With no resource nodes there is nothing to resolve against, so the part keeps
            // comment id 0 and nothing is thrown.
            if (resXmlNodelist == null || resXmlNodelist.Count == 0)
            {
                return;
            }

            var commentId = additionalAttributes.CurrentPartPragma[c_ElementMlc];
            string comment;
            // The comment must exist in the current UI culture. For example, if the resource holds
            // only English text while the current culture is German, the lookup fails and the
            // exception below names the German culture.
            if (TextLadNetworkCreationHelper.Instance.GetResourceString(commentId, resXmlNodelist).TryGetValue(System.Globalization.CultureInfo.CurrentCulture, out var localizedComment))
            {
                comment = localizedComment;
            }
            else
            {
                throw new TextLadDocumentException(
                        message:
                        "CultureInfoNotFoundForTheProvidedLangMessage",
                        messageParameters: new List<string>() { System.Globalization.CultureInfo.CurrentCulture.Name });
            }

            // A blank or whitespace comment is not stored, so the part keeps comment id 0 and no
            // mapping is registered.
            if (!string.IsNullOrWhiteSpace(comment))
            {
                var elementCommentId = compileUnit.AddElementComment(comment);
                newPart.AddCommentId(elementCommentId);

                // Maps the new element comment id, as a string, to the multilingual comment id for
                // this compile unit. This lets the comment be tied back to its resource entry.
                compileUnit.Parent.GetWorkingContext().DlcResolver.Get<Siemens.Welrator.Lang.ResourceHandling.DOLInternal.IMlcEnvironmentFactory>().GetMlcMapper(compileUnit.Parent.GetWorkingContext(), compileUnit.Parent.CoreObject).SetMlcId(elementCommentId.ToString(), commentId, compileUnit.RefID, MlcContextType.DataBlockDynamic, false);
            }
        }
    }
}
