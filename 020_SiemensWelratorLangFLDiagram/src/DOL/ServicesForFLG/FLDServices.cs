/*
 * Adapter that gives FLG-side callers access to one compile unit's net through read, write,
 * call-update, ordering and cross-reference services. Every read method first discards the current
 * net and creates a fresh one for the compile unit, registering an ident manager cookie only while
 * none is held. The write, ordering and cross-reference methods return false while no net has been
 * read. Disposing drops the net and disposes the cookie. FLDUpdateXRefLocationForFLG does the
 * cross-reference work: for the given element UIds it builds each element's new location and adds
 * it to, or updates it on, the element's ident.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.Interfaces;
using Siemens.Welrator.Lang.BlockPointer.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLD.TextLad.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.DependencyTreeCheck;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.IdentEventHandler;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.NotifyFlag;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefLocationExpected;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Block;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.ServicesForFLG;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG;
using Siemens.Welrator.PlcLanguages.CallUpdate;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.ServicesForFLG
{
    internal sealed class FLDServicesForFLG : IFLDServicesForFLG, IFLDReadXML, IFLDWriteXml, IFLDUpdateXRefLocation, IDisposable
    {
        #region members

        /// <summary>
        /// Null until a read method runs, and replaced on each read.
        /// </summary>
        private IFLDNet m_Net;
        /// <summary>
        /// Kept across reads, so the registration outlives each replaced net; it is disposed only
        /// when the service is disposed.
        /// </summary>
        private IIdentManagerCookie m_IdentManagerCookie;
        private readonly ICompileUnit m_CompileUnit;

        #endregion

        #region constructor

        public FLDServicesForFLG(ICompileUnit compileUnit)
        {
            if (compileUnit == null)
                throw new ArgumentNullException("compileUnit");

            m_CompileUnit = compileUnit;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Clearing the net does not dispose it. The cookie is disposed only when the argument asks
        /// for it, and only Dispose passes true.
        /// </summary>
        private void RemoveExistingNetInstance(bool closeIdentManagerCookie)
        {
            this.m_Net = null;
            if (closeIdentManagerCookie && m_IdentManagerCookie != null)
            {
                m_IdentManagerCookie.Dispose();
                m_IdentManagerCookie = null;
            }
        }

        /// <summary>
        /// Precondition: m_Net must be null, so callers must clear it first; otherwise
        /// InvalidOperationException is thrown.
        /// </summary>
        private void AddNewNetInstance()
        {
            if (m_Net != null)
                throw new InvalidOperationException("there must not exist a IFLDNet instance, yet");

            // Each new net is created with DOTCONNECTION as its language.
            m_Net = new Net(m_CompileUnit, ProgrammingLanguage.DOTCONNECTION);

            // The cookie is registered from the ident manager of the first net and reused for
            // later nets.
            if (m_IdentManagerCookie == null)
            {
                m_IdentManagerCookie = m_Net.Dependency.IdentManager.Register(IdentManagerRegisterMode.RegisterNoCallback);
            }
        }

        private void RemoveExistingNetInstanceAndAddNewNetInstance()
        {
            RemoveExistingNetInstance(false);
            AddNewNetInstance();
        }
        #endregion

        #region IDisposable

        private bool m_DisposedValue;

        /// <summary>
        /// Only a call with disposing set clears state, and a second call does nothing because
        /// m_DisposedValue is already set.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!m_DisposedValue)
            {
                if (disposing)
                {
                    RemoveExistingNetInstance(true);
                }
            }
            m_DisposedValue = true;
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable

        #region IFLDReadXml

        /// <summary>
        /// Any earlier net is discarded before parsing, so a failed read leaves a fresh net rather
        /// than the old content.
        /// </summary>
        bool IFLDReadXML.TryReadXml(string content)
        {
            RemoveExistingNetInstanceAndAddNewNetInstance();

            return m_Net.Serialization.TryReadXml(content).Success;
        }

        bool IFLDReadXML.TryReadXml(XmlReader content)
        {
            RemoveExistingNetInstanceAndAddNewNetInstance();
            return m_Net.Serialization.TryReadXml(content).Success;
        }

        bool IFLDReadXML.TryReadXml(IFLGContent content)
        {
            RemoveExistingNetInstanceAndAddNewNetInstance();
            return m_Net.Serialization.CopyFromFLGContent(content);
        }

        bool IFLDReadXML.TryReadXmlFromCompileUnit()
        {
            RemoveExistingNetInstanceAndAddNewNetInstance();
            return m_Net.Serialization.TryReadXmlFromCompileUnit().Success;
        }
        #endregion IFLDReadXml

        #region IFLDWriteXml

        bool IFLDWriteXml.TryWriteXml(out string content)
        {
            if (m_Net == null)
            {
                content = string.Empty;
                return false;
            }

            return m_Net.Serialization.TryWriteXml(out content).Success;
        }

        bool IFLDWriteXml.TryWriteXml(XmlWriter content)
        {
            if (m_Net == null)
                return false;

            return m_Net.Serialization.TryWriteXml(content).Success;
        }

        bool IFLDWriteXml.TryWriteXml(IFLGContent content)
        {
            if (m_Net == null)
                return false;

            return m_Net.Serialization.CopyToFLGContent(content);
        }

        bool IFLDWriteXml.TryWriteXmlToCompileUnit()
        {
            if (m_Net == null)
                return false;

            return m_Net.Serialization.TryWriteXmlToCompileUnit(null).Success;
        }

        #endregion


        /// <summary>
        /// Returns the call update kind for the part with the given UId. It returns NONE when call
        /// update is not supported for the block, no net exists, the net has no parts or the UId is
        /// not a part. During the query the net's error logger is swapped for a dummy one and ident
        /// merges are monitored. Both are undone when the using blocks end, and the old logger is
        /// restored last.
        /// </summary>
        CallUpdateType IFLDServicesForFLG.GetCallUpdateType(int uid)
        {

            CallUpdateType result = CallUpdateType.NONE;
            IFLDNet net = m_Net;
            if (!IsCallUpdateSupported() || net == null || net.Parts.Count == 0)
            {
                return result;
            }
            IErrorLogger oldErrorLogger = net.Dependency.ErrorLogger;

            // OnDispose runs the restore action at the end of the using block, so the old logger
            // comes back even if an exception is thrown.
            using (OnDispose.Invoke(() => DependencyContainerFactory.SetNewErrorLogger(net.Dependency, oldErrorLogger, null)))
            {
                DependencyContainerFactory.SetNewErrorLogger(net.Dependency, net.Dependency.BlockLogicExtractionInterface.CreateDummyErrorLogger());

                // Ident events are watched with NotifyHandlerNoMergePermitted for as long as the
                // returned handler lives.
                using (RegisterIdentEventHandler(net, NotifyHandlerSelector.NotifyHandlerNoMergePermitted))
                {
                    IFLDPart part = null;
                    if (net.Parts.ContainsKey(uid))
                    {
                        part = net.Parts[uid];
                    }
                    if (part != null)
                    {
                        result = net.NetUpdate.GetCallUpdateType(part);
                    }
                }
            }
            return result;
        }

        private static IFLDNetIdentEventHandler RegisterIdentEventHandler(IFLDNet net, NotifyHandlerSelector notifyHandlerSelector)
        {
            return NetIdentEventHandlerFactory.MonitorIdentMerges(net, notifyHandlerSelector);
        }

        private bool IsCallUpdateSupported()
        {
            // The compile unit's parent is cast to ICodeBlock, so a parent of another type throws
            // InvalidCastException.
            return Siemens.Welrator.PlcLanguages.CallUpdate.BlockSupportsCallUpdate.IsCallUpdateSupported((ICodeBlock)m_CompileUnit.Parent);
        }

        /// <summary>
        /// Builds a new check tree from the net with all three ToTree flags set. The net's Tree is
        /// cleared first, and if a NetException occurs it is cleared again and null is returned.
        /// </summary>
        IFLDFldToTree CreateNewCheckTree()
        {
            try
            {
                m_Net.Tree = null;
                IFLDFldToTree fldToTreeInterface = m_Net.AccessHelper.GetNewFldToTree();
                fldToTreeInterface.ToTree(true, true, true);

                return fldToTreeInterface;
            }
            catch (NetException)
            {
                m_Net.Tree = null;
                return null;
            }
        }

        /// <summary>
        /// Sorts parts in ZI order with fixing and the OR-wire and OR-in-TAB sorting options turned
        /// on. Returns false when no net exists, the tree cannot be built or has no root, or the
        /// check reports an error. A net with no parts returns true without building a tree.
        /// </summary>
        bool IFLDServicesForFLG.SortElementsInZIOrder()
        {
            if (m_Net == null)
            {
                return false;
            }

            if (m_Net.Parts.Count == 0)
            {
                return true;
            }

            IFLDTree fldTree = CreateNewCheckTree();

            if (fldTree == null)
            {
                return false;
            }

            if (fldTree.Root == null)
            {
                return false;
            }

            ZIOrderDependency dependency = new ZIOrderDependency(m_Net, fldTree);
            dependency.FixZIOrderIfPossible = true;
            dependency.SortPartsConnectedToORWire = true;
            dependency.SortORInTABWire = true;
            IZICheckResult result = ZIOrderCheck.RunZIOrderCheck(dependency);
            return !result.Error;
        }

        /// <summary>
        /// Delegates to a new FLDUpdateXRefLocationForFLG for the current net.
        /// </summary>
        bool IFLDUpdateXRefLocation.UpdateAllXRefLocations()
        {
            if (m_Net == null) return false;
            var updateXrefLocation = FLDUpdateXRefLocationForFLG.Create(m_Net);
            return updateXrefLocation.UpdateAllXRefLocations();
        }

        bool IFLDUpdateXRefLocation.UpdateXRefLocationsForUId(IEnumerable<int> elementUIds)
        {
            if (m_Net == null) return false;
            var updateXrefLocation = FLDUpdateXRefLocationForFLG.Create(m_Net);
            return updateXrefLocation.UpdateXRefLocationsForUId(elementUIds);
        }

    }

    /// <summary>
    /// Updates the cross-reference locations of a net's elements. Instances come only from Create,
    /// which rejects a null net.
    /// </summary>
    internal class FLDUpdateXRefLocationForFLG : IFLDUpdateXRefLocation
    {
        private readonly IFLDNet m_Net;

        private FLDUpdateXRefLocationForFLG(IFLDNet net)
        {
            if (net == null)
                throw new ArgumentNullException("net");

            this.m_Net = net;
        }

        public static IFLDUpdateXRefLocation Create(IFLDNet net)
        {
            return new FLDUpdateXRefLocationForFLG(net);
        }

        bool IFLDUpdateXRefLocation.UpdateAllXRefLocations()
        {
            if (m_Net == null) return false;
            // The whole-net update is passed on to the net's NetUpdate.
            return this.m_Net.NetUpdate.UpdateAllXRefLocactions();
        }

        /// <summary>
        /// For each UId, the element is looked up among labels first, then references, then parts.
        /// A part counts only if it is an instruction part, with its generic interface as ident, or
        /// a call part, with its block interface as ident. UIds that match nothing, or that give no
        /// ident or no location, are skipped. A null UId list returns true.
        /// </summary>
        bool IFLDUpdateXRefLocation.UpdateXRefLocationsForUId(IEnumerable<int> elementUIds)
        {
            if (m_Net == null)
                return false;
            if (elementUIds == null)
                return true;
            bool result = true;

            // One location creator, built from the compile unit's RefID, serves all elements.
            var locationCreator = new FLDXRefLocationCreator(m_Net.Dependency.CompileUnit.RefID, this.m_Net, m_Net.Dependency.CompileUnit);

            foreach (int elemUid in elementUIds)
            {
                IIdent ident = null;
                CrossRefLocation? newLocation = null;
                if (m_Net.Labels.ContainsKey(elemUid))
                {
                    IFLDLabel label = m_Net.Labels[elemUid];
                    ident = label.Ident;
                    newLocation = locationCreator.TryGetNewLocation(label);

                }
                else if (m_Net.References.ContainsKey(elemUid))
                {
                    IFLDReference reference = m_Net.References[elemUid];
                    ident = reference.Ident;
                    newLocation = locationCreator.TryGetNewLocation(reference);
                }
                else if (m_Net.Parts.ContainsKey(elemUid))
                {
                    IFLDPart part = m_Net.Parts[elemUid];
                    if (part.AsInstructionPart != null)
                    {
                        ident = part.AsInstructionPart.GenericInterface;
                        newLocation = locationCreator.TryGetNewLocation(part.AsInstructionPart);
                    }
                    else if (part.AsCallPart != null)
                    {
                        ident = part.AsCallPart.BlockIF;
                        newLocation = locationCreator.TryGetNewLocation(part.AsCallPart);
                    }
                }

                if (ident != null && newLocation.HasValue)
                {
                    // The existing location is looked up by the new location's net id and UId. If
                    // none is found, the new location is added; a different one is replaced; an
                    // equal one is left alone.
                    CrossRefLocation? oldXReffFromIdent = m_Net.Dependency.IdentInfo.GetXRefLocationFromIdent(ident, newLocation.Value.NetId, newLocation.Value.UId);
                    if (!oldXReffFromIdent.HasValue)
                    {
                        ident.AddLocation(newLocation.Value, true);
                    }
                    else
                    {
                        if (!oldXReffFromIdent.Value.Equals(newLocation.Value))
                        {
                            ident.UpdateLocation(newLocation.Value);
                        }
                    }
                }
            }

            return result;
        }
    }

}
