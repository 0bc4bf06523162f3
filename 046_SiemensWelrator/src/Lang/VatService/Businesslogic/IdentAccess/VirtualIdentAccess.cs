/*
 * Builds idents through the base IdentAccess and then swaps each result for a clone made by a
 * clone lab, releasing the base reference right away, so that only clones are handed out. Lookups
 * and deletions go to the clone lab, while the check, adapt and XML members return empty
 * collections, zero or null. VirtualIdentAccessFactory assembles the instance in this order: it
 * registers a temporary ident manager in learning mode, registers an ident depository for a
 * CloneLabCreatesVirtualIdents, loads the input parser and supplies dummy notifications. Both DLCs
 * are loaded through the working context of the table's controller target, with the DLC name
 * chosen by interface type.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.VatService.Businesslogic.InputParser;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess
{
    /// <summary>
    /// Extends the <see cref="IdentAccess"/> to realizes the create/delete behavior of the ident that is used in the virtual PLC Editor.
    /// </summary>
    internal sealed class VirtualIdentAccess : IdentAccess
    {
        /// <summary>
        /// Holds the clones handed out by this class; Dispose disposes it when managed resources
        /// are cleaned.
        /// </summary>
        private IIdentCloneLab m_CloneLab;

        public VirtualIdentAccess(IIdentManagerCookie cookie, IIdentCloneLab cloneLab, IVatInputParser inputParser, IIdentAccessNotifications notifications)
           : base(cookie, inputParser, notifications)
        {
            m_CloneLab = cloneLab;
        }

        /// <summary>
        /// Asks the clone lab rather than the base, matching the Create overrides, which return
        /// clones.
        /// </summary>
        public override IIdent Get(int refId)
        {
            return m_CloneLab.Get(refId);
        }

        /// <summary>
        /// Every Create override follows the same pattern: the base creates the ident, then
        /// CloneAndDeleteOriginal returns the clone and releases the base ident's reference.
        /// </summary>
        public override IIdent CreateIdent(IIdent ident, CrossRefLocation? xRefLocation = null)
        {
            IIdent idOfIdent = base.CreateIdent(ident, xRefLocation);
            return CloneAndDeleteOriginal(idOfIdent);
        }

        public override IIdent CreateIdent(string inputString, CrossRefLocation? xRefLocation)
        {
            IIdent ident = base.CreateIdent(inputString, xRefLocation);
            return CloneAndDeleteOriginal(ident);
        }

        public override IIdent CreateIdent(IStructureItem structureItem, CrossRefLocation? xRefLocation = null)
        {
            IIdent ident = base.CreateIdent(structureItem, xRefLocation);
            return CloneAndDeleteOriginal(ident);
        }

        public override IConstant CreateConstant(string inputString, Format format, TypeClass operandType, CrossRefLocation? xRefLocation)
        {
            IConstant idOfConstant = base.CreateConstant(inputString, format, operandType, xRefLocation);
            return CloneAndDeleteOriginal(idOfConstant);
        }

        public override ISimpleAccess CreateSimpleAccess(OperandRange range, UInt32 address, OperandWidth width, SimpleAccessModifier modifier, CrossRefLocation? xRefLocation = null)
        {
            ISimpleAccess idOfAccess = base.CreateSimpleAccess(range, address, width, modifier, xRefLocation);
            return CloneAndDeleteOriginal(idOfAccess);
        }

        public override IGlobalAccess CreateGlobalAccess(int dbNumber, UInt32 absOffset, OperandWidth width, CrossRefLocation xRefLocation)
        {
            IGlobalAccess idOfAccess = base.CreateGlobalAccess(dbNumber, absOffset, width, xRefLocation);
            return CloneAndDeleteOriginal(idOfAccess);
        }

        public override IGlobalAccess CreateGlobalAccess(ICoreObject dataBlock, IMember member, CrossRefLocation? xRefLocation = null)
        {
            IGlobalAccess idOfAccess = base.CreateGlobalAccess(dataBlock, member, xRefLocation);
            return CloneAndDeleteOriginal(idOfAccess);
        }

        /// <summary>
        /// Only the clone lab is told; the base reference was already released at creation, and
        /// xRefLocation is not used.
        /// </summary>
        public override void DeleteReference(int refId, CrossRefLocation? xRefLocation)
        {
            m_CloneLab.Release(refId);
        }

        /// <summary>
        /// No idents are ever reported for checking, so AdaptIdents below is always given nothing
        /// to adapt by this path and returns an empty map.
        /// </summary>
        public override IList<IdentCheckResult> CheckIdents()
        {
            return new List<IdentCheckResult>(0);
        }

        public override IDictionary<int, List<OperandUpdateInfo>> AdaptIdents(IList<IdentCheckResult> identsToAdapt)
        {
            return new Dictionary<int, List<OperandUpdateInfo>>(0);
        }

        /// <summary>
        /// Returns null rather than an empty string, so callers must handle a null XML result.
        /// </summary>
        public override string GetXmlForIdents(List<int> refIds)
        {
            return null;
        }

        public override int GetNumberofIdentsForXml(string externalXml)
        {
            return 0;
        }

        public override IList<int> GetIdentsForXml(string externalXml, Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport.ImportExportFlags flags = Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport.ImportExportFlags.Idents)
        {
            return new List<int>(0);
        }

        public override IList<OperandUpdateInfo> GetIdentsForXmlOnline(string externalXml)
        {
            return new List<OperandUpdateInfo>(0);
        }

        public override void GetXmlForIdentsOnline(XmlWriter writer)
        {
            //nothing to do
            return;
        }

        /// <summary>
        /// The finally block makes sure the base is disposed even if disposing the clone lab
        /// throws. The cast requires the clone lab to implement IDisposable.
        /// </summary>
        internal override void Dispose(Boolean cleanManagedResources)
        {
            try
            {
                if (cleanManagedResources)
                {
                    ((IDisposable)m_CloneLab).Dispose();
                }
            }
            finally
            {
                base.Dispose(cleanManagedResources);
            }
        }

        /// <summary>
        /// A null ident from the base comes back as default(T) without touching the clone lab.
        /// Cloning happens before the deletion, so the original still exists while it is copied.
        /// </summary>
        private T CloneAndDeleteOriginal<T>(T ident, CrossRefLocation? xRefLocation = null)
            where T : IIdent
        {
            if (ident == null)
            {
                return default(T);
            }

            T virtualIdent = m_CloneLab.Clone(ident);
            // Callers here pass no location, so the base deletion gets a null xRefLocation even
            // when the creation had one.
            base.DeleteReference(ident.RefId, xRefLocation);
            return virtualIdent;
        }
    }

    /// <summary>
    /// Factory for basic IdentAccess which keeps references of idents local till unloading instead of reference counting.
    /// </summary>
    internal class VirtualIdentAccessFactory : IdentAccessFactory
    {
        public VirtualIdentAccessFactory(IVirtualVarTableStorage table)
            : base(table)
        {
        }

        /// <summary>
        /// withEventing is not used: every instance gets IdentAccessNotificationsDummy, so no ident
        /// notifications ever reach its clients.
        /// </summary>
        public override IIdentAccess CreateIdentAccess(Boolean withEventing)
        {
            IIdentManagerCookie cookie = RegisterIdentManager();
            IIdentCloneLab cloneLab = CreateCloneLab();
            IVatInputParser inputParser = LoadInputParser();

            return new VirtualIdentAccess(cookie, cloneLab, inputParser, new IdentAccessNotificationsDummy());
        }

        /// <summary>
        /// MunichMode is copied from the table before registration. The casts require the created
        /// manager to implement both IIdentManager and IBaseIdentManager.
        /// </summary>
        private IIdentManagerCookie RegisterIdentManager()
        {
            ICoreObject controller = Table.ControllerTarget;
            ITmpIdentManagerFactory factory = LoadDlc<ITmpIdentManagerFactory>(controller);
            IIdentManagerExternal identManager = factory.CreateInstance(controller);

            ((IIdentManager)identManager).MunichMode = Table.MunichMode;
            return ((IBaseIdentManager)identManager).Register(IdentManagerRegisterMode.RegisterWithLearningMode);
        }

        /// <summary>
        /// Registers the depository for the controller target; CreateCloneLab hands the returned
        /// cookie to CloneLabCreatesVirtualIdents.
        /// </summary>
        private IIdentManagerCookie RegisterIdentCloner()
        {
            ICoreObject controller = Table.ControllerTarget;
            IIdentDepository identCloner = LoadDlc<IIdentDepository>(controller);
            return identCloner.Register(controller);
        }

        private IIdentCloneLab CreateCloneLab()
        {
            var cookie = RegisterIdentCloner();
            IIdentCloneLab cloneLab = new CloneLabCreatesVirtualIdents(cookie);
            return cloneLab;
        }

        /// <summary>
        /// The object must implement IServiceProvider and supply an IWorkingContextProvider; its
        /// working context decides which DlcManager loads the DLC.
        /// </summary>
        private T LoadDlc<T>(ICoreObject persistentObject)
        {
            var workingContextProvider = (IWorkingContextProvider)((IServiceProvider)persistentObject).GetService(typeof(IWorkingContextProvider));
            return LoadDlc<T>(workingContextProvider.WorkingContext);
        }

        /// <summary>
        /// Maps the type to a DLC name, loads it and casts the result to T, so the loaded object
        /// must implement the requested interface.
        /// </summary>
        private T LoadDlc<T>(IWorkingContext workingContext)
        {
            String identDlcName = GetDlcNameFor(typeof(T));
            return (T) workingContext.DlcManager.Load(identDlcName);
        }

        /// <summary>
        /// Only ITmpIdentManagerFactory and IIdentDepository are mapped; any other type throws
        /// VatServiceInvalidOperationException.
        /// </summary>
        private String GetDlcNameFor(Type type)
        {
            if (type == typeof(ITmpIdentManagerFactory))
            {
                return "PlcLanguages.IdentManager.TmpIdentManagerFactory";
            }
            if (type == typeof(IIdentDepository))
            {
                return "PlcLanguages.IdentManager.IdentDepository";
            }
            throw new VatServiceInvalidOperationException($"Cannot load DLC for type {type.FullName}");
        }
    }
}
