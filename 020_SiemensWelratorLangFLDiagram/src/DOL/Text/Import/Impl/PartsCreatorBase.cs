using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception;
using Siemens.Welrator.Lang.ResourceHandling.DOLInternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.DBE;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Impl
{
    internal class PartsCreatorBase
    {
        public const string c_ElementMlc = "S7_MLC";

        private readonly IExchangeNetCurrent m_NetworkWriter;

        protected PartsCreatorBase(IExchangeNetCurrent networkWriter)
        {
            m_NetworkWriter = networkWriter;
        }

        protected IExchangePartCurrent CreateNewPart(string partName, int uid, ICompileUnit compileUnit)
        {
            var instructionIdentRefId = GetInstructionIdentRefId(partName, uid, compileUnit);
            // A null ident and any state other than Valid both count as invalid. A Valid ident
            // with RefId 17 gives an instruction part with instruction ident 17; anything else
            // gives a plain part.
            bool isInstructionValid = instructionIdentRefId?.IdentState == IdentStates.Valid;

            IExchangePartCurrent newPart = CreatePart(isInstructionValid, uid, partName);
            // The RefId is passed as nullable, so a null ident writes nothing.
            AddInstructionIdentRefIdIfApplicable(newPart, instructionIdentRefId?.RefId);

            return newPart;
        }

        protected void HandleAdditionalAttributes(
            IAdditionalAttributes additionalAttributes,
            IExchangePartCurrent newPart,
            ICompileUnit compileUnit,
            MultiLingualTexts multiLingualText
        )
        {
            newPart.AddDisableENO(additionalAttributes.DisableEno);
            AddTemplateCardinalityIfNotEmpty(additionalAttributes.TemplateCardinalities, newPart);
            AddTemplateOperationIfNotEmpty(additionalAttributes.TemplateOperations, newPart);
            AddNegationForConnectionIfNotEmpty(additionalAttributes.NegatedConnectionPinNames, newPart);
            AddTemplateTypes(additionalAttributes.TemplateTypes, newPart, compileUnit);
            AddEnAndEnoIfInstructionPart(additionalAttributes, newPart);
            AddEquation(additionalAttributes.TemplateEquation, newPart);

            if (additionalAttributes.CurrentPartPragma.Any())
            {
                AddPartComment(additionalAttributes, newPart, compileUnit, multiLingualText);
            }
        }

        private IInstruction GetInstructionIdentRefId(
            string instructionName,
            int uid,
            ICompileUnit compileUnit
        )
        {
            var textFldIdentFactory = TextFldIdentProvider.Instance.GetTextFldIdentFactory(compileUnit);
            return textFldIdentFactory.CreateInstruction(instructionName, uid);
        }

        private IExchangePartCurrent CreatePart(bool isInstructionValid, int uid, string partName)
        {
            // The writer method chosen here fixes the part's exchange type, which later steps test
            // with "is" before writing instruction-only data.
            IExchangePartCurrent newPart = isInstructionValid ? m_NetworkWriter.AddInstructionPart() : m_NetworkWriter.AddPart();

            newPart.AddUId(uid);
            newPart.AddGate(partName);
            // Comment id 0 stays until AddPartComment sets a registered one.
            newPart.AddCommentId(0);
            return newPart;
        }

        private void AddInstructionIdentRefIdIfApplicable(IExchangePartCurrent newPart, int? instructionIdentRefId)
        {
            // Only instruction parts take the ident RefId; plain parts from an invalid ident get
            // none.
            if (newPart is IExchangeInstructionPartCurrent instructionPart && instructionIdentRefId != null)
            {
                instructionPart.AddInstructionIdentRefId(instructionIdentRefId.Value);
            }
        }

        private void AddEquation(ITemplateEquation templateEquation, IExchangePartCurrent newPart)
        {
            // A missing equation writes nothing; otherwise its validity flag is written together
            // with the equation text.
            if (templateEquation == null)
            {
                return;
            }

            newPart.AddEquation(templateEquation.Valid, templateEquation.Equation);
        }

        private void AddTemplateCardinalityIfNotEmpty(IList<ITemplateCardinality> templateCardinalities, IExchangePartCurrent newPart)
        {
            // A null list writes no cardinalities.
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
            // A null list writes no operations.
            if (templateOperations == null)
            {
                return;
            }

            foreach (var templateOperation in templateOperations)
            {
                newPart.AddTemplateOperation(templateOperation.Name, templateOperation.Value);
            }
        }

        private void AddNegationForConnectionIfNotEmpty(IList<string> negatedConnectionPinNames, IExchangePartCurrent newPart)
        {
            if (negatedConnectionPinNames == null)
            {
                return;
            }

            // Null or empty pin names are skipped, so only named pins are negated.
            foreach (string connectionPinName in negatedConnectionPinNames.Where(name => !string.IsNullOrEmpty(name)))
            {
                newPart.AddNegationForConnection(connectionPinName);
            }
        }

        private void AddEnAndEnoIfInstructionPart(IAdditionalAttributes additionalAttributes, IExchangePartCurrent newPart)
        {
            // EN and ENO display flags are written only to instruction parts; for plain parts they
            // are dropped.
            if (newPart is IExchangeInstructionPartCurrent part)
            {
                part.AddEn(additionalAttributes.IsEnPinDisplayed);
                part.AddEno(additionalAttributes.IsEnoPinDisplayed);
            }
        }

        private void AddTemplateTypes(IList<ITemplateType> templateTypes, IExchangePartCurrent newPart, ICompileUnit compileUnit)
        {
            foreach (var templateType in templateTypes)
            {
                // Each template type's text is converted into an operand type in the compile
                // unit's context; the IsAuto flag is written unchanged.
                var templateOperandType = TextFldNetworkCreationHelper.Instance.GetStringToOperandSoftwareTypeConverter(templateType.Value, compileUnit);
                newPart.AddTemplateType(templateType.Name, templateOperandType, templateType.IsAuto);
            }
        }

        private void AddPartComment(IAdditionalAttributes additionalAttributes, IExchangePartCurrent newPart, ICompileUnit compileUnit, MultiLingualTexts multiLingualText)
        {
            var cultureManager = CommentUtilities.GetCultureManager(compileUnit.CoreObject.Context);
            // Without a culture manager, or with no multilingual texts, the part keeps comment id
            // 0 and nothing is registered.
            if (cultureManager == null || multiLingualText == null || multiLingualText.MultiLingualTextList.Count == 0)
            {
                return;
            }

            var element = additionalAttributes.CurrentPartPragma[c_ElementMlc];
            var partCommentComponents = TextFldNetworkCreationHelper.Instance.GetResourceString(element, multiLingualText);
            // The editing culture must be among the resolved cultures; otherwise the import stops
            // with TextLadDocumentException naming that culture.
            if(!partCommentComponents.ContainsKey(cultureManager.EditingCulture))
            {
                throw new TextLadDocumentException("CultureInfoNotFoundForTheProvidedLangMessage", new List<string> { cultureManager.EditingCulture.Name });
            }
            // The comment dictionary is registered on the compile unit first, because its returned
            // id is what the part stores and the mapper records.
            int commentId = compileUnit.AddElementCommentDictionary(partCommentComponents);
            newPart.AddCommentId(commentId);
            var md = compileUnit.Parent.GetWorkingContext().DlcResolver.Get<IMlcEnvironmentFactory>().GetMlcMapper(compileUnit.Parent.GetWorkingContext(), ((IBusinessLogicObject)compileUnit.Parent).CoreObject);
            md.Update(commentId.ToString(), element, compileUnit.RefID, MlcContextType.Rung);
        }
    }
}
