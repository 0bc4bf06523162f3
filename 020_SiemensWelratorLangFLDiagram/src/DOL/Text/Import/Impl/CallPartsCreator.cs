/*
 * Writes one call part of an imported text network into the exchange network writer and links it
 * to resolved identifiers. CreateCallPart first adds the part with its UId, gate name, ENO flag,
 * negated pins and optional element comment, then resolves the instance identifier through the
 * text FLD ident factory. Two more UIds are drawn from the shared network creation helper, first
 * for the instance reference and then for the callee reference. An instance reference is written
 * unless the instance resolves to an FC type operand, and the callee and block interface
 * references are written only when the call part ident info is complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.DBE;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.ResourceHandling.DOLInternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Impl
{
    internal class CallPartsCreator : ICallPartsCreator
    {
        public const string c_ElementMlc = "S7_MLC";
        private readonly IExchangeNetCurrent m_NetworkWriter;
        /// <summary>
        /// Net whose UId sequence supplies the instance and callee UIds drawn in CreateCallPart.
        /// </summary>
        private readonly IFLDNet m_FLDNet;

        public CallPartsCreator(IExchangeNetCurrent networkWriter, IFLDNet fLDNet)
        {
            this.m_NetworkWriter = networkWriter;
            this.m_FLDNet = fLDNet;
        }

        /// <summary>
        /// The part is written before any identifier is resolved, so when the instance ident or the
        /// call part ident info cannot be produced, the method returns early and leaves the part in
        /// the writer without the missing references.
        /// </summary>
        public void CreateCallPart(ICallPart callPart, int uId, ICompileUnit compileUnit, MultiLingualTexts multiLingualText)
        {
            IExchangeCallPartCurrent newPart = CreateNewCallPart(callPart, uId, compileUnit, multiLingualText);

            // The instance UId is drawn before the callee UId from the same helper for this net,
            // so this order fixes which reference gets which number.
            int instanceUId = TextFldNetworkCreationHelper.Instance.GetUId(m_FLDNet);
            IIdent instanceIdent = CreateInstanceIdent(compileUnit, callPart, instanceUId);
            if (instanceIdent == null)
            {
                return;
            }

            // An instance that resolves to an FC type operand gets no instance reference, but the
            // callee reference below is still attempted.
            if (!IsAssociatedBlockIsFC(instanceIdent))
            {
                CreateInstanceReference(newPart, instanceUId, instanceIdent.RefId);
            }

            int calleeUId = TextFldNetworkCreationHelper.Instance.GetUId(m_FLDNet);
            var callPartIdentInfo = GetCallPartIdentInfo(instanceIdent, compileUnit, callPart, uId, calleeUId);
            // Both the type operand and the block interface info are read without checks in the
            // two calls below, so either being null skips both references.
            if (callPartIdentInfo == null || callPartIdentInfo.TypeOperand == null || callPartIdentInfo.BlockInterfaceInfo == null)
            {
                return;
            }

            CreateCalleeReference(newPart, calleeUId, callPartIdentInfo);
            AddBlockInterfaceInfoRefId(newPart, callPartIdentInfo);
        }

        private IExchangeCallPartCurrent CreateNewCallPart(ICallPart callPart, int uId, ICompileUnit compileUnit, MultiLingualTexts multiLanguageText)
        {
            IExchangeCallPartCurrent newPart = m_NetworkWriter.AddCallPart();

            newPart.AddUId(uId);
            newPart.AddGate(callPart.InstanceName);
            newPart.AddDisableENO(callPart.AdditionalAttributes.DisableEno);
            newPart.AddCommentId(0);
            HandleAdditionalAttributes(callPart.AdditionalAttributes, newPart, compileUnit, multiLanguageText);

            return newPart;
        }

        private void HandleAdditionalAttributes(IAdditionalAttributes additionalAttributes, IExchangePartCurrent newPart, ICompileUnit compileUnit, MultiLingualTexts multiLingualText)
        {
            AddNegationForConnectionIfNotEmpty(additionalAttributes.NegatedConnectionPinNames, newPart);
            AddPartCommentIfNotEmpty(additionalAttributes.CurrentPartPragma, newPart, compileUnit, multiLingualText);
        }

        private void AddNegationForConnectionIfNotEmpty(IList<string> negatedConnectionPinNames, IExchangePartCurrent newPart)
        {
            if (negatedConnectionPinNames == null)
            {
                return;
            }

            // Null and empty pin names are skipped; repeated names are passed on as they come.
            foreach (string pinName in negatedConnectionPinNames.Where(name => !string.IsNullOrEmpty(name)))
            {
                newPart.AddNegationForConnection(pinName);
            }
        }

        private void AddPartCommentIfNotEmpty(IDictionary<string, string> currentPartPragma, IExchangePartCurrent newPart, ICompileUnit compileUnit, MultiLingualTexts multiLanguageText)
        {
            if (!currentPartPragma.Any())
                return;

            ICultureManager cultureManager = CommentUtilities.GetCultureManager(compileUnit.CoreObject.Context);
            // Without a culture manager or any multilingual text there is nothing to resolve the
            // key against, so the comment is left out without an error.
            if (cultureManager == null || multiLanguageText == null || multiLanguageText.MultiLingualTextList.Count == 0)
                return;

            string resourceKey = currentPartPragma[c_ElementMlc];
            var resourceStringValues = TextFldNetworkCreationHelper.Instance.GetResourceString(resourceKey, multiLanguageText);
            string value;
            // The text must exist for the editing culture; a missing culture raises an error whose
            // parameter is the culture name, with no fallback to another language.
            if (!resourceStringValues.TryGetValue(cultureManager.EditingCulture, out value))
            {
                throw new TextLadDocumentException("CultureInfoNotFoundForTheProvidedLangMessage",
                    new List<string>() { System.Convert.ToString(cultureManager.EditingCulture.Name) }, null);
            }

            // Whitespace-only text adds no element comment. Otherwise the new comment id is
            // attached to the part and registered with the parent object's MLC mapper under the id
            // as a string, the resource key and the compile unit RefID, which ties the comment to
            // its multilingual resource.
            if (!string.IsNullOrWhiteSpace(value))
            {
                int elementCommentId = compileUnit.AddElementComment(value);
                newPart.AddCommentId(elementCommentId);

                IIECPLObject parentObject = (IIECPLObject)compileUnit.Parent;
                parentObject.GetWorkingContext().DlcResolver.Get<IMlcEnvironmentFactory>().GetMlcMapper(parentObject.GetWorkingContext(), ((IBusinessLogicObject)compileUnit.Parent).CoreObject).Update(elementCommentId.ToString(), resourceKey, compileUnit.RefID, MlcContextType.CompileUnit);
            }
        }

        /// <summary>
        /// Builds a one-element path from the instance name, adding array index ref ids when the
        /// call part carries an index, and resolves it in the call part's operand scope.
        /// CreateCallPart treats a null result as a failure.
        /// </summary>
        private IIdent CreateInstanceIdent(ICompileUnit compileUnit, ICallPart callPart, int instanceUId)
        {
            List<PathElement> pathElements = new List<PathElement>();

            ITextFldIdentFactory textFldIdentFactory = TextFldIdentProvider.Instance.GetTextFldIdentFactory(compileUnit);

            string instanceName = callPart.InstanceName;
            if (!string.IsNullOrEmpty(callPart.ArrayIndex))
            {
                // A numeric index such as "3" becomes literal constant ref ids; any other text is
                // resolved as a variable reference.
                if (int.TryParse(callPart.ArrayIndex, out _))
                {
                    int[] constrefIds = textFldIdentFactory.ProcessLiteralConstant(callPart.ArrayIndex, instanceUId).ToArray();
                    pathElements.Add(new PathElement(instanceName, constrefIds, DerefFlags.None));
                }
                else
                {
                    int[] arrayIndexRefIds = GetArrayIndexRefIds(callPart, instanceUId, textFldIdentFactory);
                    pathElements.Add(new PathElement(instanceName, arrayIndexRefIds, DerefFlags.None));
                }
            }
            else
            {
                pathElements.Add(new PathElement(instanceName, null, DerefFlags.None));
            }

            OperandScope operandScope = TextFldNetworkCreationHelper.Instance.GetTiaOperandScope(callPart.OperandScope);
            return textFldIdentFactory.CreateIdent(pathElements.ToArray(), instanceUId, operandScope);
        }

        private int[] GetArrayIndexRefIds(ICallPart callPart, int instanceUId, ITextFldIdentFactory ladIdentFactory)
        {
            // A leading '#' marks a local variable. For example, "#i" gives Local scope and the
            // name "i", while "Cfg.i" stays Global and is later split at the dot into a
            // two-element path.
            OperandScope operandScope = callPart.ArrayIndex.StartsWith("#") ? OperandScope.Local : OperandScope.Global;
            string arrayIndex = callPart.ArrayIndex?.Trim(new[] { '#' });
            return GetArrayElementsIndex(arrayIndex, ladIdentFactory, instanceUId, operandScope);
        }

        private static int[] GetArrayElementsIndex(
            string referenceName,
            ITextFldIdentFactory ladIdentFactory,
            int instanceUId,
            OperandScope scope)
        {
            // Each dot-separated part becomes an unindexed path element, and only the resolved
            // ident's RefId is returned, as a one-element index array.
            PathElement[] pathElements = CreatePathElements(referenceName.Split('.'));
            var indentInfo = ladIdentFactory.CreateIdent(pathElements, instanceUId, scope);
            return new[] { indentInfo.RefId };
        }

        private static PathElement[] CreatePathElements(string[] elementNames)
        {
            var pathElements = new PathElement[elementNames.Length];
            for (int i = 0; i < elementNames.Length; i++)
            {
                pathElements[i] = new PathElement(elementNames[i], null, DerefFlags.None);
            }

            return pathElements;
        }

        private void CreateInstanceReference(IExchangeCallPartCurrent newPart, int instanceUId, int instanceRefID)
        {
            IExchangeReferenceCurrent reference = newPart.AddInstanceReference();
            reference.AddIdentRefId(instanceRefID);
            reference.AddUId(instanceUId);
        }

        private bool IsAssociatedBlockIsFC(IIdent instanceIdent)
        {
            // True only for a type operand whose block class is FC; any other kind of ident counts
            // as not FC.
            return instanceIdent is ITypeOperand typeOperand && typeOperand.BlockType == BlockClass.FC;
        }

        /// <summary>
        /// The factory is chosen by the instance ident's state. An instance DB passes its IDB
        /// source, and an interface access or operand passes its type name. Any other ident uses
        /// the call part name or, when that is empty, the displayed ident without double quotes
        /// plus "_Callee", so "Motor" becomes Motor_Callee.
        /// </summary>
        private ICallPartIdentInfo GetCallPartIdentInfo(IIdent instanceIdent, ICompileUnit compileUnit, ICallPart callPart, int callPartUId, int calleeUId)
        {
            IdentStates identState = instanceIdent.IdentState;
            ICallPartIdentFactory callPartIdentFactory = TextFldIdentProvider.Instance.GetCallPartIdentFactory(compileUnit, identState);

            if (instanceIdent is IDBBlock dbBlock)
            {
                var blockBL = dbBlock.GetBlockBL();

                // A null block gives a null source, which is passed to the factory as is.
                var identBlockSource = blockBL?.CoreObject.GetSourceOfIDB();
                return callPartIdentFactory.CreateCallPartIdent(identBlockSource, callPart.CallParameterInfos, callPartUId, calleeUId);
            }
            else if (instanceIdent is IInterfaceAccess || instanceIdent is IOperand)
            {
                string instanceTypeName = ((IOperand)instanceIdent)?.Type?.Name;
                return callPartIdentFactory.CreateCallPartIdent(instanceTypeName, callPart.CallParameterInfos, callPartUId, calleeUId);
            }
            else
            {
                string value = instanceIdent.Display().RemoveDoubleQuotes();

                string instanceName = !string.IsNullOrEmpty(callPart.Name) ? callPart.Name : value + "_Callee";
                return callPartIdentFactory.CreateCallPartIdent(instanceName, callPart.CallParameterInfos, callPartUId, calleeUId);
            }
        }

        private void CreateCalleeReference(IExchangeCallPartCurrent newPart, int calleeUId, ICallPartIdentInfo callPartIdentInfo)
        {
            // The callee reference pairs the callee UId with the RefId of the resolved type
            // operand.
            IExchangeReferenceCurrent calleeRef = newPart.AddCalleeReference();
            calleeRef.AddUId(calleeUId);
            int calleeRefId = callPartIdentInfo.TypeOperand.RefId;
            calleeRef.AddIdentRefId(calleeRefId);
        }

        private void AddBlockInterfaceInfoRefId(IExchangeCallPartCurrent newPart, ICallPartIdentInfo callPartIdentInfo)
        {
            // The block interface info is recorded on the part itself by its RefId, not through a
            // reference.
            int infoRefId = callPartIdentInfo.BlockInterfaceInfo.RefId;
            newPart.AddBlockInterfaceInfoIdentRefId(infoRefId);
        }
    }
}
