using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.Context;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Alarming;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentManagerProxy;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentServiceProvider;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Workflow
{
    /// <summary>
    /// The external ident manager that the temporary ident manager factory hands out: every call
    /// is passed on to a compile ident manager of the target, whose idents are all temporary.
    /// Its factory and XML export are served through the compile factory proxy and the temporary
    /// export bridge; cross-reference locations and the persistent-ident workflows (adapt, check)
    /// are refused as those two refuse them.
    /// </summary>
    public class TmpIdentManagerProxy : IIdentManagerExternal
    {
        private readonly CompileIdentManager m_IdentManager;
        private CompileIdentFactory m_ForwardFactory;
        private CompileIdentFactoryProxy m_IdentFactory;
        private TmpIdentFactoryExportImport m_XmlExportImport;

        /// <summary>
        /// Builds the services of the inner manager from the target as the consistency check
        /// does for an ident container: its context, tag and alarm subsystems and the working
        /// context.
        /// </summary>
        internal TmpIdentManagerProxy(ICoreObject coTarget, IWorkingContext workingContext)
        {
            var contextInternal = new IdentManagerContextInternalFactory().GetIdentManagerContextInternal_FromCoreObject(coTarget);
            var tagService = TagServiceEncapsulatingModule.Create(workingContext, contextInternal.Target, (TagServiceEncapsulatingModule.ITagContextProvider)contextInternal);
            var alarmService = AlarmSubsystem.Create(new AlarmContainer(workingContext), contextInternal.Target);
            var services = new BIMContainer(contextInternal, tagService, alarmService, workingContext);
            m_IdentManager = new CompileIdentManager(coTarget, this, () => services);
        }

        #region IBaseIdentManager

        public object Parent => m_IdentManager.Parent;

        public IIdentManagerContext ExternalContext => m_IdentManager.ExternalContext;

        public ICoreObject ParentBlock => m_IdentManager.ParentBlock;

        public ICoreObject Target => m_IdentManager.Target;

        public int Count => m_IdentManager.Count;

        public bool IsInitialized => m_IdentManager.IsInitialized;

        public bool IsDisposed => m_IdentManager.IsDisposed;

        public IIdentManagerCookie Register(IdentManagerRegisterMode registerMode = IdentManagerRegisterMode.EventingEnabled)
        {
            return m_IdentManager.Register(registerMode);
        }

        public IIdent Get(int refId)
        {
            return m_IdentManager.Get(refId);
        }

        public void AddReference(int refId)
        {
            m_IdentManager.AddReference(refId);
        }

        public void DeleteReference(int refId)
        {
            m_IdentManager.DeleteReference(refId);
        }

        public void Purge()
        {
            m_IdentManager.Purge();
        }

        public IInitInfo CreateInitInfo()
        {
            return m_IdentManager.CreateInitInfo();
        }

        #endregion

        #region IIdentManagerExternal

        /// <summary>
        /// The proxy is made once the inner manager has its compile factory (it is set on the
        /// first registration), and kept while that factory stays.
        /// </summary>
        public IIdentFactory IdentFactory
        {
            get
            {
                var factory = (CompileIdentFactory)((ITmpIdentManager)m_IdentManager).IdentFactory;
                if (m_IdentFactory == null || m_ForwardFactory != factory)
                {
                    m_IdentFactory = new CompileIdentFactoryProxy(factory);
                    m_ForwardFactory = factory;
                }
                return m_IdentFactory;
            }
        }

        public IIdentManagerExportImport XmlExportImport
        {
            get
            {
                return m_XmlExportImport ?? (m_XmlExportImport = new TmpIdentFactoryExportImport(m_IdentManager, m_IdentManager.TagSubsystem.Repository));
            }
        }

        public IdentManagerStrategies IdentManagerStrategy
        {
            get { return m_IdentManager.IdentManagerStrategy; }
            set { m_IdentManager.IdentManagerStrategy = value; }
        }

        public bool IsEventClientRegistered
        {
            get { return m_IdentManager.IsInitialized && m_IdentManager.IdentManagerCookieProvider.EventingCookieCount > 0; }
        }

        public IdentManagerExternalReferences GetExternalReferenceTypes()
        {
            throw new TempIdentManagerNotSupportedException();
        }

        public IDisposable OpenTransaction()
        {
            return m_IdentManager.Transaction();
        }

        /// <summary>
        /// The inner manager holds temporary idents only, so every search mode searches those.
        /// </summary>
        public int FindIdentByName(string identName, OperandScope scope, IdentSearchMode searchMode = IdentSearchMode.PersistentIdents)
        {
            return m_IdentManager.FindIdentByName(identName, scope);
        }

        public List<ISimpleAccess> FindSimpleAccess(uint bitAddress, OperandWidth width, OperandRange range, IdentSearchMode searchMode)
        {
            return m_IdentManager.FindSimpleAccess(bitAddress, width, range);
        }

        public List<IGlobalAccess> FindGlobalAccess(int dbNumber, uint absOffset, OperandWidth width, AccessModifier modifier, IdentSearchMode searchMode)
        {
            return m_IdentManager.FindGlobalAccess(dbNumber, absOffset, width, modifier);
        }

        /// <summary>
        /// Networks are known from cross-reference locations, which this manager does not keep.
        /// </summary>
        public List<IIdent> GetIdentsOfNetwork(int networkRefId)
        {
            throw new TempIdentManagerXRefLocationNotSupportedException();
        }

        public IEnumerable<IIdent> GetIdentsByType(Type identType, bool deep = false, IdentSearchMode searchMode = IdentSearchMode.PersistentIdents)
        {
            return m_IdentManager.GetIdentsByType(identType, deep);
        }

        public Dictionary<int, List<OperandUpdateInfo>> AdaptIdents(IList<IdentCheckResult> identsToAdapt)
        {
            throw new TempIdentManagerNotSupportedException();
        }

        public void AdaptFromOnline(Func<BlockClass, int, IIECPLObject> func)
        {
            throw new TempIdentManagerNotSupportedException();
        }

        public IList<IdentCheckResult> CheckIdents()
        {
            throw new TempIdentManagerNotSupportedException();
        }

        public void AddLocation(CrossRefLocation xrefLocation, int refId)
        {
            throw new TempIdentManagerXRefLocationNotSupportedException();
        }

        public void AddLocation(CrossRefLocation xrefLocation, bool exchangeXref, int refId)
        {
            throw new TempIdentManagerXRefLocationNotSupportedException();
        }

        public bool UpdateLocation(CrossRefLocation xrefLocation, int refId)
        {
            throw new TempIdentManagerXRefLocationNotSupportedException();
        }

        public void UpdateLocation(CrossRefLocation xrefLocation, int refId, bool createIfNotFound)
        {
            throw new TempIdentManagerXRefLocationNotSupportedException();
        }

        public void DeleteLocation(CrossRefLocation xrefLocation, int refID)
        {
            throw new TempIdentManagerXRefLocationNotSupportedException();
        }

        #endregion

        /// <summary>
        /// Serves the interfaces this proxy implements; an unknown type gives null.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return serviceType != null && serviceType.IsInstanceOfType(this) ? this : null;
        }
    }
}
