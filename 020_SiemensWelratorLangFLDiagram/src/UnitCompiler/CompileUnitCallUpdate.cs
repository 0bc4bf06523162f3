/*
 * Runs block, instance, declaration and ref-id call updates and the make update on the network XML
 * of one compile unit, delegating net creation, lock state, operand XML rewriting and the ident
 * manager to the wrapped IFLDUnitCompilerForCallUpdate. A typical operation gets a net from the
 * network compile cache or creates a fresh one, reads XML, attaches an ident event handler, runs a
 * NetUpdate method, and serializes back only when the update or the handler reports a change. The
 * call-update paths and GetCallUpdateType wrap this in an ident manager registration for caching
 * and change detection, but UpdateMake does not. Most paths stop early for blocks without
 * call-update support, whereas UpdateMake just drops its call updates.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Network;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.IdentEventHandler;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.OrWireInKOP;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CallUpdate;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.UnitCompiler
{
    /// <summary>
    /// Holds no state besides the wrapped compiler, and every property reads through it, so values
    /// reflect that object at each call.
    /// </summary>
    internal class CompileUnitCallUpdate
    {
        private IFLDUnitCompilerForCallUpdate m_FLDUnitCompilerForCallUpdate;

        /// <summary>
        /// Rejects a null argument and one whose CompileUnit, CodeBlock or IdentManager is null, so
        /// later members use them without null checks. The field is assigned first because the
        /// checks read through it.
        /// </summary>
        public CompileUnitCallUpdate(IFLDUnitCompilerForCallUpdate fldUnitCompilerForCallUpdate)
        {
            if (fldUnitCompilerForCallUpdate == null) throw new ArgumentNullException("fldUnitCompilerForCallUpdate");
            this.m_FLDUnitCompilerForCallUpdate = fldUnitCompilerForCallUpdate;
            if (this.m_FLDUnitCompilerForCallUpdate.CompileUnit == null) throw new ArgumentException("fldUnitCompilerForCallUpdate.CompileUnit is null", "fldUnitCompilerForCallUpdate");
            if (this.m_FLDUnitCompilerForCallUpdate.CodeBlock == null) throw new ArgumentException("fldUnitCompilerForCallUpdate.CodeBlock is null", "fldUnitCompilerForCallUpdate");
            if (this.m_FLDUnitCompilerForCallUpdate.IdentManager == null) throw new ArgumentException("fldUnitCompilerForCallUpdate.IdentManager is null", "fldUnitCompilerForCallUpdate");
        }

        private ICompileUnit CompileUnit
        {
            get
            {
                return m_FLDUnitCompilerForCallUpdate.CompileUnit;
            }
        }

        private ICodeBlock CodeBlock
        {
            get
            {
                return m_FLDUnitCompilerForCallUpdate.CodeBlock;
            }
        }

        /// <summary>
        /// The public paths gate on this and return false, or None for GetCallUpdateType, when the
        /// code block does not support call updates.
        /// </summary>
        private bool IsCallUpdateSupported()
        {
            return BlockSupportsCallUpdate.IsCallUpdateSupported(CodeBlock);
        }

        /// <summary>
        /// Runs a block update of a single call held in changeXml: it reads the text into a fresh
        /// net, updates the call with the given uid, and replaces changeXml with the serialized net
        /// on a change. It returns false for unsupported blocks or unreadable XML, leaving
        /// changeXml untouched.
        /// </summary>
        private bool UpdateCall(int uid, ref string changeXml, bool keepOldAndForce, 
            IFeedbackContext presetFeedbackContext)
        {
            if (!IsCallUpdateSupported())
            {
                return false;
            }
            bool updated = false;
            using (RegisterAtIdentManager())
            {
                IFLDNet net = GetNewFLDNet(presetFeedbackContext);
                // The handler is registered before the XML is read, so its monitoring covers both
                // reading and the update.
                using (var notifyHandler = RegisterIdentEventHandler(net,
                    NotifyHandlerSelector.NotifyHandlerMergeIdentOnly))
                {
                    var readResult = net.Serialization.TryReadXml(changeXml);
                    if (readResult.Error)
                    {
                        return false;
                    }
                    // The result returned and the decision to write back depend on the call
                    // update and the ident handler only.
                    net.NetUpdate.UpdateCall(uid, keepOldAndForce, true, out updated);
                    if (updated || (notifyHandler != null && notifyHandler.NetWasModified))
                    {
                        changeXml = net.Serialization.WriteXml();
                    }
                }
            }
            return updated;
        }

        /// <summary>
        /// Turns a null net from the wrapped compiler's factory into NetUpdateException, so callers
        /// always receive a net. The errorLogger defaults to null.
        /// </summary>
        private IFLDNet GetNewFLDNet(IFeedbackContext presetFeedbackContext, IErrorLogger errorLogger = null)
        {
            IFLDNet net = this.m_FLDUnitCompilerForCallUpdate.GetNewFLDNet(presetFeedbackContext, errorLogger);
            if (net == null)
            {
                throw new NetUpdateException("Instanciation of FLDNet did not work.");
            }
            return net;
        }

        private bool IsCompileUnitLocked()
        {
            return this.m_FLDUnitCompilerForCallUpdate.IsCompileUnitLocked();
        }

        private bool UpdateXml(XmlDocument xmlDocument, IEnumerable<OperandUpdateInfo> operandUpdateInfos)
        {
            return this.m_FLDUnitCompilerForCallUpdate.UpdateXml(xmlDocument, operandUpdateInfos);
        }

        /// <summary>
        /// The returned registration must be disposed, so callers hold it in a using block around
        /// all their net work and caching and change detection span the whole operation.
        /// </summary>
        private IDisposable RegisterAtIdentManager()
                {
            return this.m_FLDUnitCompilerForCallUpdate.IdentManager.Register(IdentManagerRegisterMode.CachingAndChangeDetection);
        }

        /// <summary>
        /// Callers test the handler for null before reading NetWasModified and dispose it with
        /// using.
        /// </summary>
        private static IFLDNetIdentEventHandler RegisterIdentEventHandler(IFLDNet net, NotifyHandlerSelector notifyHandlerSelector)
        {
            return NetIdentEventHandlerFactory.MonitorIdentMerges(net, notifyHandlerSelector);
        }

        /// <summary>
        /// Returns true when CheckOrWireInKOP reports at least one finding, with a null result
        /// counting as none. UpdateMake replaces the network content in that case.
        /// </summary>
        private static bool ContainsOInLADThatMustBeCombined(IFLDNet net)
        {
            var checkResult = CheckOrWireInKOP.RunCheck(net);
            return (checkResult != null && checkResult.Count > 0) ? true : false;
        }

        /// <summary>
        /// Updates every call in the compile unit. An empty unit returns true with modified false,
        /// and an unsupported block returns false. BlockUpdate and DeclarationUpdate share one net
        /// read, while RefIdUpdate edits the XML document directly. modified reports the
        /// block-update result or a successful ref-id rewrite; a change seen only by the handler is
        /// written but not reported.
        /// </summary>
        public bool UpdateAllCalls(CallUpdateType callUpdateType, IUpdateAllCallsStructure updateAllCallsStructure, out bool modified)
        {
            if (updateAllCallsStructure == null) throw new ArgumentNullException("updateAllCallsStructure");
            bool returnValue = true;
            modified = false;
            if (!CompileUnit.IsEmpty)
            {
                if (!IsCallUpdateSupported())
                {
                    return false;
                }
                // With BlockUpdate | RefIdUpdate, this block runs the block update and the ref-id
                // step below also runs. With RefIdUpdate alone, no net is built at all.
                if ((callUpdateType & (CallUpdateType.BlockUpdate | CallUpdateType.DeclarationUpdate)) != 0)
                {
                    using (RegisterAtIdentManager())
                    {
                        IFLDNet net;
                        IFLDCompileCacheForNetwork cache = CompileCacheCompileContextExtender.GetNetworkCache(CompileUnit);
                        if (cache != null)
                        {
                            // A failed read from the cache logs the invalid XML and aborts with
                            // false before anything is written.
                            if (!cache.TryGetOrCreateNetAndReadXML(out net, CodeBlock.FeedbackContext))
                            {
                                net.Serialization.LogMessageForInvalidXml();
                                return false;
                            }
                        }
                        else
                        {
                            net = GetNewFLDNet(CodeBlock.FeedbackContext);
                            if (net.Serialization.TryReadXmlFromCompileUnit().Error)
                            {
                                net.Serialization.LogMessageForInvalidXml();
                                return false;
                            }
                        }
                        using (IFLDNetIdentEventHandler notifyHandler = RegisterIdentEventHandler(net,
                                                                                NotifyHandlerSelector.NotifyHandlerMergeIdentOnly))
                        {
                            if ((callUpdateType & CallUpdateType.BlockUpdate) != 0)
                            {
                                // returnValue stays true unless the block update runs and returns
                                // false, so DeclarationUpdate alone leaves it true.
                                returnValue = net.NetUpdate.UpdateAllCalls(false, out modified);
                            }
                            if ((callUpdateType & CallUpdateType.DeclarationUpdate) == CallUpdateType.DeclarationUpdate)
                            {
                                // Results go into updateAllCallsStructure, and this step does not
                                // change modified.
                                net.NetUpdate.CollectInstructionInstancesToUpdate(updateAllCallsStructure);
                            }
                            // The net is written to the compile unit only on a change, so an
                            // unchanged unit keeps its XML as it was.
                            if (modified || (notifyHandler != null && notifyHandler.NetWasModified))
                            {
                                net.Serialization.WriteXmlToCompileUnit();
                            }
                        }
                    }
                }
                // Caution: If instance update and other types are to be given, they must be given in only one step in the FLDNet atm
                if ((callUpdateType & CallUpdateType.InstanceUpdate) != 0)
            {
                    throw new ArgumentException("invalid value CallUpdateType.InstanceUpdate", "callUpdateType");
            } 

                // A null or empty map skips ref-id rewriting.
                if ((callUpdateType & CallUpdateType.RefIdUpdate) != 0 && updateAllCallsStructure.OldRefIdNewRefId != null &&
                    updateAllCallsStructure.OldRefIdNewRefId.Count > 0)
            {
                    // Each old/new ref id pair becomes one OperandUpdateInfo with CallUpdate as
                    // the reason and no ident change types. For example, a map of 3 pairs yields a
                    // list of 3 entries with capacity pre-sized to match.
                    List<OperandUpdateInfo> operandUpdateInfos = new List<OperandUpdateInfo>(updateAllCallsStructure.OldRefIdNewRefId.Count);
                    foreach (var kvp in updateAllCallsStructure.OldRefIdNewRefId)
                    {
                        operandUpdateInfos.Add(new OperandUpdateInfo(  SyntaxCheckReason.CallUpdate,
                                                                        kvp.Key,
                                                                        kvp.Value,
                                                                        IdentChangeTypes.None, ExtendedIdentChangeTypes.None));
                    }
                    // The document is edited in place and assigned back only when UpdateXml
                    // reports success, which is also the only case that sets modified in this
                    // step.
                    XmlDocument xmlDocument = CompileUnit.XmlDocument;
                    if (UpdateXml(xmlDocument, operandUpdateInfos))
                    {
                        CompileUnit.XmlDocument = xmlDocument;
                        modified = true;
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Updates one call held in xml rather than in the compile unit, and null or empty xml
        /// returns true at once. BlockUpdate and InstanceUpdate each read xml into their own net,
        /// so the instance update sees the text the block update rewrote. RefIdUpdate or
        /// DeclarationUpdate throws, but only after the other updates have already changed xml.
        /// </summary>
        public bool UpdateCall(CallUpdateType pCallUpdateType, int uid, ref string xml, bool keepOldAndForce, IUIdProvider uIDProvider)
            {
            if (string.IsNullOrEmpty(xml))
            {
                return true;
            }
            if (!IsCallUpdateSupported())
            {
              return false;
            }
            IFeedbackContext presetFeedbackContext = CodeBlock.FeedbackContext;
            bool blockChanged = false;
            if ((pCallUpdateType & CallUpdateType.BlockUpdate) != 0)
            {
                blockChanged = UpdateCall(uid, ref xml, keepOldAndForce, presetFeedbackContext);
            }

            if ((pCallUpdateType & CallUpdateType.InstanceUpdate) != 0)
            {
                using (RegisterAtIdentManager())
                {
                    IFLDNet net = GetNewFLDNet(presetFeedbackContext);
                    using (var notifyHandler = RegisterIdentEventHandler(net,
                           NotifyHandlerSelector.NotifyHandlerMergeIdentOnly))
                    {
                        var readResult = net.Serialization.TryReadXml(xml);
                        if (readResult.Error)
                    {
                        // A read failure returns false even when the block update before it
                        // already changed xml.
                        return false;
                    }
                        // This is combined with any result of the block update, so with both flags
                        // set a change by either update is returned.
                        bool instanceChanged = net.NetUpdate.InstanceUpdate(uid);
                        // Example: the block update returns false and the instance update returns
                        // true, so true is returned.
                        blockChanged = blockChanged || instanceChanged;
                        if (instanceChanged || (notifyHandler != null && notifyHandler.NetWasModified))
                        {
                            xml = net.Serialization.WriteXml();
                        }
                    }
                }
            }
            if ((pCallUpdateType & CallUpdateType.RefIdUpdate) != 0)
                {
                throw new ArgumentException(string.Format("The value '{0}' is not supported.", CallUpdateType.RefIdUpdate), "pCallUpdateType");
                }
            if ((pCallUpdateType & CallUpdateType.DeclarationUpdate) != 0)
                {
                throw new ArgumentException(string.Format("The value '{0}' is not supported.", CallUpdateType.DeclarationUpdate), "pCallUpdateType");
            }
            return blockChanged;
        }

         /// <summary>
         /// Reports which update types one part needs. It returns None for an empty unit, an
         /// unsupported block, unreadable XML, or a uid not found in net.Parts. The net gets no
         /// feedback context and a dummy error logger from the PLC's IBlockLogicExtractionInterface
         /// service, the handler permits no merges, and nothing is written back.
         /// </summary>
         public CallUpdateType GetCallUpdateType(int uid)
        {
            CallUpdateType callUpdateType = CallUpdateType.None;
            if (CompileUnit.IsEmpty)
            {
                return callUpdateType;
            }
            if (!IsCallUpdateSupported())
            {
              return callUpdateType;
            }
            using (RegisterAtIdentManager())
            {
                IBlockLogicExtractionInterface bLogicExtInterface = this.CodeBlock.PLC.Services.Get<IBlockLogicExtractionInterface>();
                IFLDNet net = GetNewFLDNet(null, bLogicExtInterface.CreateDummyErrorLogger());
                using (var notifyHandler = RegisterIdentEventHandler(net,
                            NotifyHandlerSelector.NotifyHandlerNoMergePermitted))
                {   
                    var readResult = net.Serialization.TryReadXmlFromCompileUnit();
                   if (readResult.Error)
                   { 
                       return CallUpdateType.None;
                   }

                    IFLDPart part = null;
                    // ContainsKey guards the indexer, so an unknown uid leaves part null and the
                    // result None.
                    if (net.Parts.ContainsKey(uid))
                    {
                        part = net.Parts[uid];
                    }
                    if (part != null)
                    {
                        callUpdateType = net.NetUpdate.GetCallUpdateType(part);
                    }
                }
            }
            return callUpdateType;
        }

        /// <summary>
        /// Memory representation is updated according to the given update information.
        /// </summary>
        /// <param name="updateInfos"></param>
        /// <returns>false if element could not be found within fld.</returns>
        public bool UpdateMake(OperandUpdateInfo[] updateInfos, bool updateCalls, bool updateInstanceDBIfCallUpdate)
        {
            // A locked compile unit returns false without touching anything, and an empty one
            // returns true. updateCalls is dropped when the block lacks call-update support, while
            // updateInstanceDBIfCallUpdate is passed on unchanged.
            if (updateInfos == null) throw new ArgumentNullException("updateInfos");
            if (IsCompileUnitLocked())
            {
                return false;
            }
            if (CompileUnit.IsEmpty)
            {
                return true;
            }
            updateCalls = updateCalls && IsCallUpdateSupported();
            IFLDNet net;
            IFLDCompileCacheForNetwork cache;
            // Operand changes are first applied to the raw XML document, which is assigned back
            // only when UpdateXml succeeds. An empty array skips this and only refreshes the net.
            if (updateInfos.Length > 0)
            {
                XmlDocument xmlDocument = CompileUnit.XmlDocument;
                if (UpdateXml(xmlDocument, updateInfos))
                {
                CompileUnit.XmlDocument = xmlDocument;
            }
            }
            // The net is then read from the updated compile unit, through the network cache when
            // one exists.
            cache = CompileCacheCompileContextExtender.GetNetworkCache(this.CompileUnit);
            if (cache != null)
            {
                // Unreadable content on either path, or a true ContainsOInLADThatMustBeCombined
                // below, swaps in a net from ReplaceNetworkContentForUpdateMake, so the make
                // update continues instead of returning early.
                if (!cache.TryGetOrCreateNetAndReadXML(out net, CompileFeedbackContextExtension.GetFeedbackContextForCompile(CompileUnit)))
                {
                    net = ReplaceNetworkContentForUpdateMake(net);
                }
            }
            else
            {
                net = GetNewFLDNet(CompileFeedbackContextExtension.GetFeedbackContextForCompile(CompileUnit));
                var readResult = net.Serialization.TryReadXmlFromCompileUnit();
                if (readResult.Error)
                {
                    net = ReplaceNetworkContentForUpdateMake(net);
                }
            }
            if (ContainsOInLADThatMustBeCombined(net))
            {
                net = ReplaceNetworkContentForUpdateMake(net);
            }
            using (IFLDNetIdentEventHandler notifyHandler = RegisterIdentEventHandler(net,
                                                                      NotifyHandlerSelector.NotifyHandlerMergeIdentOnly))
            {
                // A change seen only by the handler is folded into updateResult as Updated below,
                // so it is also written.
                UpdateMakeResult updateResult = net.NetUpdate.UpdateMake(updateInfos, updateCalls, updateInstanceDBIfCallUpdate);
                bool returnValue;
                // With the net check disabled, the method always returns true and prints a warning
                // for the unit. Otherwise it returns the check result, independent of whether the
                // XML was written.
                if (!FLDUnitCompilerImplHelper.DisableNetCheck)
                {
                    returnValue = net.NetCheck.Check();
                }
                else
                {
                    returnValue = true;
                    FLDUnitCompilerImplHelper.PrintWaringForDisabledFLDCompileSyntaxCheck(CompileUnit);
                }
                if (notifyHandler != null && notifyHandler.NetWasModified)
            {
                    updateResult |= UpdateMakeResult.Updated;
                }
                // The uint cast compares updateResult as a number: Updated or any lower value
                // writes, while any bit valued above Updated skips the write without error. Only a
                // failed write throws.
                if ((((uint)updateResult) <= ((uint)UpdateMakeResult.Updated)) && // There is no NotSupportedChange in one of the bits
                    net.Serialization.TryWriteXmlToCompileUnit().Error)
                {
                    throw new NetUpdateException("Writing the updated FLD xml was not successfull.");
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Replaces the old net's network source through its serialization, then builds a fresh net
        /// and reads the replaced content from the compile unit. The new net is returned and the
        /// old one is no longer used.
        /// </summary>
        private IFLDNet ReplaceNetworkContentForUpdateMake(IFLDNet net)
        {
            net.Serialization.ReplaceNetworkSourceWithUncompileableFLDSource(true);
            net = GetNewFLDNet(CompileFeedbackContextExtension.GetFeedbackContextForCompile(CompileUnit));
            net.Serialization.ReadXmlFromCompileUnit();
            return net;
        }

    }
}
