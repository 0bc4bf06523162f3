using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.BlockLogic.NetworkPartsInternal.ProgramNavigators;
using Siemens.Welrator.Lang.BlockLogic.NetworkPartsInternal;
using System;
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;

using DataModel = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Automation.DomainServices.Interfaces.Data;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Ident.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Ident.IdentData;
using Siemens.Welrator.Lang.BlockLogic.NetworkPartsInternal.Blocks;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using System.Globalization;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.FLDTextLad
{
    /// <summary>
    /// This class is used to create FLD-Callparts in the network.
    /// </summary>
    internal class CallPartsCreator : ICallPartsCreator
    {
        /// <summary>
        /// Attribute name of the comment of the func or fb call
        /// </summary>
        public const string c_ElementMlc = "S7_MLC";

        /// <summary>
        /// The network writer
        /// </summary>
        private readonly DataModel.IExchangeNetCurrent m_NetworkWriter;
        private readonly IFLDNet m_FLDNet;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="networkWriter">The network writer object</param>
        public CallPartsCreator(DataModel.IExchangeNetCurrent networkWriter, IFLDNet fLDNet)
        {
            m_NetworkWriter = networkWriter;
            m_FLDNet = fLDNet;
        }

        /// <summary>
        /// This method is used to create FLD-Callparts in the network.
        /// </summary>
        /// <param name="callPartUIds">Contains a dictionary of all the FLD-Callpart uIds.</param>
        /// <param name="compileUnit">The compile unit object.</param>
        /// <param name="resXmlNodelist">The xml node list containing the resource properties.</param>
        public void CreateCallParts(Dictionary<ICallPart, int> callPartUIds, ICompileUnit compileUnit, XmlNodeList resXmlNodelist)
        {
            // Parts are written in the dictionary's enumeration order; each key becomes one call
            // part whose UId is the dictionary value.
            foreach (var callPart in callPartUIds)
            {
                // create the new FLD-Callpart, with everything set except the callee and instance reference
                var newPart = CreateNewCallPart(callPart, compileUnit, resXmlNodelist);

                // instance UId generation should be done here and it should be passed as an input for rest of the methods,
                // so that instance Ident UId and CallParInfo Ident are exactly same.
                var instanceUId = TextLadNetworkCreationHelper.Instance.GetUId(m_FLDNet);

                // create the instance ident
                var instanceIdent = CreateInstanceIdent(compileUnit, callPart.Key.InstanceName, callPart.Key.OperandScope, instanceUId);
                // A failed instance ident skips only this part, which stays without callee or
                // instance reference; later call parts are still created.
                if (instanceIdent == null)
                    continue;

                // The instance reference is written only when the ident is not an FC type operand;
                // an ident that is not an ITypeOperand at all also gets one.
                if (!IsAssociatedBlockIsFC(instanceIdent))
                // FC call part is a static instance without any UDT or DB instance operand. So no instance reference will exist.
                {
                    CreateInstanceReference(newPart, instanceUId, instanceIdent.RefId);
                }
                // The callee UId is drawn after the instance UId from the same net counter, so the
                // two always differ and keep this order.
                var calleeUId = TextLadNetworkCreationHelper.Instance.GetUId(m_FLDNet);

                var callPartIdentInfo = GetCallPartIdentInfo(instanceIdent, compileUnit, callPart, calleeUId);
                // A missing ident info, type operand or block interface info returns
                // from the whole method, leaving the current part without callee and block
                // interface references.
                if (callPartIdentInfo == null || callPartIdentInfo.TypeOperand == null || callPartIdentInfo.BlockInterfaceInfo == null)
                    return;

                // The callee reference must precede the block interface reference only by
                // convention here; both read from the same ident info checked just above.
                CreateCalleeReference(newPart, calleeUId, callPartIdentInfo);
                // Add reference of blockinterface into the callpart
                AddBlockInterfaceInfoRefId(newPart, callPartIdentInfo);
            }
        }

        /// <summary>
        /// Creates the new call part.
        /// </summary>
        /// <param name="callPart">The call part.</param>
        /// <param name="compileUnit">The compile unit.</param>
        /// <param name="resXmlNodelist">The resXmlNodelist.</param>
        /// <returns>Returns the new call part.</returns>
        private DataModel.IExchangeCallPartCurrent CreateNewCallPart(KeyValuePair<ICallPart, int> callPart, ICompileUnit compileUnit, XmlNodeList resXmlNodelist)
        {
            // The part is added to the network before any check below, so a later early return
            // still leaves it in the network.
            var newPart = m_NetworkWriter.AddCallPart();
            newPart.AddUId(callPart.Value);
            newPart.AddGate(callPart.Key.InstanceName);
            newPart.AddDisableENO(callPart.Key.AdditionalAttributes.DisableEno);

            // 0 means there is no reference comment
            newPart.AddCommentId(0);

            if (callPart.Key.AdditionalAttributes.CurrentPartPragma.Any())
                AddPartComment(callPart.Key.AdditionalAttributes, newPart, compileUnit, resXmlNodelist);
            return newPart;
        }

        /// <summary>
        /// Adds the part comment.
        /// </summary>
        /// <param name="additionalAttributes">FLD instruction part contains information about additional attributes.</param>
        /// <param name="newPart">An interface representing a New part.</param>
        /// <param name="compileUnit">An interface representing aCompileUnit.</param>
        /// <param name="resXmlNodelist">An XmlNodeList representing an xml nodelist of Mlc component attributes.</param>
        /// <exception cref="TextLadDocumentException">Thrown when the xml document contains wrong syntax.</exception>
        private void AddPartComment(IAdditionalAttributes additionalAttributes, DataModel.IExchangePartCurrent newPart, ICompileUnit compileUnit, XmlNodeList resXmlNodelist)
        {
            // Without resources no comment is added and the comment id stays 0 from the caller.
            if (resXmlNodelist == null || resXmlNodelist.Count == 0)
                return;

            string resName = additionalAttributes.CurrentPartPragma[c_ElementMlc];

            string resValue;
            string comment;
            // Only the exact current UI culture is accepted; a resource lacking it aborts the
            // import with a document exception naming that culture.
            if (TextLadNetworkCreationHelper.Instance.GetResourceString(resName, resXmlNodelist).TryGetValue(CultureInfo.CurrentCulture, out comment))
            {
                resValue = comment;
            }
            else
            {
                throw new TextLadDocumentException("CultureInfoNotFoundForTheProvidedLangMessage",
                                                                new List<string>()
                                                                {
                                                                        CultureInfo.CurrentCulture.Name
                                                                });
            }

            // Blank or whitespace-only text keeps comment id 0 and registers no MLC mapping.
            if (!string.IsNullOrWhiteSpace(resValue))
            {
                var elementComment = compileUnit.AddElementComment(resValue);
                // The element comment id replaces the 0 set earlier, and the same id is passed as
                // text to the MLC mapper so both refer to one comment.
                newPart.AddCommentId(elementComment);

                // Provide the mlc Info - i.e. the mlc id, name and source id.
                var env = compileUnit.Parent.GetWorkingContext().DlcResolver.Get<Siemens.Welrator.Lang.ResourceHandling.DOLInternal.IMlcEnvironmentFactory>();
                var mapper = env.GetMlcMapper(compileUnit.Parent.GetWorkingContext(), compileUnit.Parent.CoreObject);
                mapper.SetMlcId(elementComment.ToString(), resName, compileUnit.RefID,
                    Siemens.Welrator.Lang.ResourceHandling.DOLInternal.MlcContextType.CiCode,
                    useSourceInfo: false);
            }
        }

        private IIdent CreateInstanceIdent(ICompileUnit compileUnit, String instanceName, OperandsScope operandScope, int instanceUId)
        {
            // The instance ident is keyed by the UId drawn by the caller, so the call parameter
            // info built later with it refers to the same UId.
            return TextLadIdentProvider.Instance.GetTextLadIdentFactory(compileUnit).CreateIdent(instanceName, instanceUId, TextLadNetworkCreationHelper.Instance.GetTiaOperandScope(operandScope));
        }

        private void CreateInstanceReference(DataModel.IExchangeCallPartCurrent newPart, int instanceUId, int instanceRefID)
        {
            var newInstanceReference = newPart.AddInstanceReference();
            newInstanceReference.AddIdentRefId(instanceRefID);
            newInstanceReference.AddUId(instanceUId);
        }

        private bool IsAssociatedBlockIsFC(IIdent instanceIdent)
        {
            ITypeOperand typeOperand = instanceIdent as ITypeOperand;
            // False for any ident that is not an ITypeOperand, so such idents are treated as
            // non-FC and get an instance reference.
            return typeOperand != null && typeOperand.BlockType == BlockClass.FC;
        }

        private ICallPartIdentInfo GetCallPartIdentInfo(IIdent instanceIdent, ICompileUnit compileUnit, KeyValuePair<ICallPart, int> callPart, int calleeUId)
        {
            var callPartIdentFactory = TextLadIdentProvider.Instance.GetCallPartIdentFactory(compileUnit, instanceIdent.IdentState);
            // For an instance DB the callee is resolved from the source block of that DB; a
            // missing block logic yields a null source core.
            if (instanceIdent is IDBBlock)
            {
                ICoreObject srcCore = (instanceIdent as ITypeOperand).GetBlockBL()?.CoreObject.GetSourceOfIDB();
                return callPartIdentFactory.CreateCallPartIdent(srcCore, callPart.Key.CallParameterInfos, callPart.Value, calleeUId);
            }
            // In older version of IxsaLor value operand doesn't have IType interface that's why it exits as an IOperand having a valid type info. 
            else if (instanceIdent is IInterfaceAccess || instanceIdent is IOperand)
            {
                // The cast throws for an IInterfaceAccess that is not also an IOperand; a null
                // type gives a null source name.
                string srcName = ((IOperand)instanceIdent)?.Type?.Name;
                return callPartIdentFactory.CreateCallPartIdent(srcName, callPart.Key.CallParameterInfos, callPart.Value, calleeUId);
            }
            else // If instance is static of an FC
            {
                var callPartIdentName = instanceIdent.Display().RemoveDoubleQuotes();
                // Without a parsed callee name the display name of the instance with quotes
                // removed gets "_Callee" appended, e.g. "Motor" becomes "Motor_Callee".
                var calleeName = !string.IsNullOrEmpty(callPart.Key.Name) ? callPart.Key.Name : callPartIdentName + "_Callee";

                return callPartIdentFactory.CreateCallPartIdent(calleeName, callPart.Key.CallParameterInfos, callPart.Value, calleeUId);
            }
        }

        private void CreateCalleeReference(DataModel.IExchangeCallPartCurrent newPart, int calleeUId,  ICallPartIdentInfo callPartIdentInfo)
        {
            var newCalleeReference = newPart.AddCalleeReference();
            newCalleeReference.AddUId(calleeUId);
            int typeOpertandRefID = callPartIdentInfo.TypeOperand.RefId;
            newCalleeReference.AddIdentRefId(typeOpertandRefID);
        }

        private void AddBlockInterfaceInfoRefId(DataModel.IExchangeCallPartCurrent newPart, ICallPartIdentInfo callPartIdentInfo)
        {
            int blockInterfaceInfoRefID = callPartIdentInfo.BlockInterfaceInfo.RefId;
            newPart.AddBlockInterfaceInfoIdentRefId(blockInterfaceInfoRefID);
        }
    }
}
