/*
 * Maps between object-frame core objects and domain objects for variable tables by handing every
 * lookup to one of two helper objects that are created when the library attaches to its working
 * context. Core-to-domain lookups go to a CoreToDomainObjectSupport, which gets a nested
 * dependency object able to find the VAT service for a core object, build a table info from the
 * table's stored data and wrap it in an adapter. Domain-to-core lookups go to a
 * DomainToCoreObjectSupport. Both helper fields stay null until Attach has run, so any lookup made
 * before then throws NullReferenceException.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame.Role;
using Siemens.Welrator.HwConfiguration.Basics.Model;
using Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.Vat;
using Siemens.Welrator.Lang.IdentManager.DOL;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.DataModelValues.VarTable;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.Model.PropertyCollection;
using Siemens.Welrator.Lang.VAT.DOL;
using Siemens.Welrator.Lang.VAT.DOL.Navigator;
using Siemens.Welrator.Lang.VAT.Model;
using Siemens.Welrator.Lang.VAT.RuntimeModel.DatamodelAccess;
using Siemens.Welrator.Lang.VAT.RuntimeModel.DatamodelAccess.CoreData;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.PlcLanguages.VatService.Navigator
{
    /// <summary>
    /// VarTableInfoLegacySupportDlc implements ICoreToDomainObjectSupport and IDomainToCoreObjectSupport to
    /// provide the support required by ICoreToDomainObjectMapper and IDomainToCoreObjectMapper respectively
    /// for VarTable related objects supported by VarTableInfo.
    /// </summary>
    internal class VarTableInfoLegacySupportDlc : DlcBase, ICoreToDomainObjectSupport, IDomainToCoreObjectSupport
    {
        ///<inheritdoc/>
        public IDomainObject TryGetDomainObject(Type role, ICoreObject coreObject)
        {
            // Forwards unchanged to the core-to-domain helper built in Attach.
            return m_CoreToDomainObjectSupport.TryGetDomainObject(role, coreObject);
        }

        ///<inheritdoc/>
        public IEnumerable<ICoreToDomainObjectDescription> Descriptions
        {
            // The descriptions are those of the core-to-domain helper; this class adds none.
            get { return m_CoreToDomainObjectSupport.Descriptions; }
        }

        ///<inheritdoc/>
        public ICoreObject TryGetCoreObject(Type role, DomainEntityId id)
        {
            // Both TryGetCoreObject overloads use the same domain-to-core helper, whether given an
            // entity id or a domain object.
            return m_DomainToCoreObjectSupport.TryGetCoreObject(role, id);
        }

        ///<inheritdoc/>
        public ICoreObject TryGetCoreObject(Type role, IDomainObject domainObject)
        {
            return m_DomainToCoreObjectSupport.TryGetCoreObject(role, domainObject);
        }

        ///<inheritdoc/>
        protected override void Attach()
        {
            // The base step runs first; afterwards each helper is built with this library's
            // WorkingContext, replacing any helpers from an earlier attach.
            base.Attach();
            // create CoreToDomainObjectSupport
            m_CoreToDomainObjectSupport = new CoreToDomainObjectSupport(
                new CoreToDomainObjectSupportDependencies(WorkingContext));
            // create DomainToCoreObjectSupport
            m_DomainToCoreObjectSupport = new DomainToCoreObjectSupport(WorkingContext);
        }

        /// <summary>
        /// Implements the dependencies needed by CoreToDomainObjectSupport.
        /// </summary>
        private class CoreToDomainObjectSupportDependencies : CoreToDomainObjectSupport.IDependencies
        {
            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="workingContext">non-null</param>
            public CoreToDomainObjectSupportDependencies(IWorkingContext workingContext)
            {
                // The context is required because CreateVarTableInfo later resolves the domain
                // entity id factory from it.
                if (workingContext == null) throw new ArgumentNullException("workingContext");
                m_WorkingContext = workingContext;
            }

            ///<inheritdoc/>
            public VatService GetVatService(ICoreObject coreObject)
            {
                // Through the null-conditional operators, a null core object or one without a
                // working context provider gives null instead of an exception.
                var workingContextProvider = coreObject?.GetService(typeof(IWorkingContextProvider)) as IWorkingContextProvider;
                // The service is loaded by name from the core object's own working context, not
                // from the stored one; the direct cast throws InvalidCastException if the loaded
                // library is not a VatService.
                return (VatService)workingContextProvider?.WorkingContext.DlcManager.Load("PlcLanguages.VatService");
            }

            ///<inheritdoc/>
            public ITableInfo CreateTableInfo(VatService vatService, ICoreObject varTableCoreObject)
            {
                // The table info reads the table through a storage over the core object, uses the
                // ident manager responsible for that object and is keyed by the core object's Id.
                VarTableStorage storage = new VarTableStorage(varTableCoreObject, null);
                IIdentManager identManager = IdentManagerUtilities.GetIdentManagerFor(varTableCoreObject);
                return new VarTableInfo(storage, identManager, varTableCoreObject.Id, 
                    new VarLineInfoFactory(varTableCoreObject, vatService), IecplUtilitiesFacade.Instance);
            }

            ///<inheritdoc/>
            public IVarTableInfo CreateVarTableInfo(ITableInfo varTableInfo, ICoreObject coreObject)
            {
                // Unlike GetVatService, this has no null checks: a null core object or a missing
                // provider throws NullReferenceException.
                IWorkingContextProvider workingContextProvider = coreObject.GetService(typeof(IWorkingContextProvider)) as IWorkingContextProvider;
                // The id factory comes from the stored working context, while the adapter gets the
                // working context of the core object.
                return new VarTableInfoAdapter(varTableInfo,
                        m_WorkingContext.DlcResolver.Get<IDomainEntityIdFactory>(),
                        workingContextProvider.WorkingContext);
                }

            /// <summary>
            /// The WorkingContext in which this dlc runs.
            /// </summary>
            public IWorkingContext WorkingContext
            {
                get { return m_WorkingContext; }
            }

            /// <summary>
            /// The WorkingContext used to resolve the domain entity id factory.
            /// </summary>
            private readonly IWorkingContext m_WorkingContext;
        }

        /// <summary>
        /// Set in Attach and read by every public member.
        /// </summary>
        private CoreToDomainObjectSupport m_CoreToDomainObjectSupport;
        private DomainToCoreObjectSupport m_DomainToCoreObjectSupport;
    }
}
