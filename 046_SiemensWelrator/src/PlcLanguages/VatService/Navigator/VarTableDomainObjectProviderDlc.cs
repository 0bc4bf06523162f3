/*
 * Exposes the variable table domain object provider as a DLC. TryGet forwards to the
 * Implementation from ProxyDlcBase, which CreateImplementation supplies as a
 * VarTableDomainObjectProvider wired to the nested services class. Through those services, an
 * entity id's data is parsed as an ObjectId and looked up in the project context of the core
 * persistence DLC. The core object found is turned into a VarTableInfo wrapped in a
 * VarTableInfoAdapter.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.Vat;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.VAT.DOL;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.VAT.DOL.Navigator;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Navigator;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.VatService.Navigator
{
    /// <summary>
    /// Enables the lifecycle management of DomainObjects VarTableInfo
    /// </summary>
    internal class VarTableDomainObjectProviderDlc : ProxyDlcBase<IDomainObjectProvider>, IDomainObjectProvider
    {
        #region IDomainObjectProvider
        public IDomainObject TryGet(Type role, DomainEntityId id)
        {
            return this.Implementation.TryGet(role, id);
        }

        #endregion

        #region Private Members

        protected override IDomainObjectProvider CreateImplementation()
        {
            // The services keep the DLC's own working context for the core persistence lookup and
            // the entity id factory, while the VatService and the adapter's working context come
            // from each core object.
            return new VarTableDomainObjectProvider(new VarTableDomainObjectProviderServices(this.WorkingContext));
        }

        #region VarTableDomainObjectProviderServices
        /// <summary>
        /// The implemention for the <see cref="VarTableDomainObjectProvider.IServices"/> in Sim context
        /// </summary>
        private class VarTableDomainObjectProviderServices : VarTableDomainObjectProvider.IServices
        {
            private IWorkingContext m_WorkingContext;
            internal VarTableDomainObjectProviderServices(IWorkingContext workingContext)
            {
                this.m_WorkingContext = workingContext;
            }

            public ICoreContext CoreContext
            {
                get
                {
                    // Evaluated on each get, so every GetCoreObjectByIdData call goes through
                    // LoadDlc again.
                    return ((IWorkingContextDlcFacade)WorkingContextExtensionFacade.Instance).LoadDlc<ICorePersistence>(this.m_WorkingContext, "Siemens.Automation.ObjectFrame.CorePersistence").ProjectContext;
                }
            }
            public ICoreObject GetCoreObjectByIdData(byte[] idData)
            {
                // ObjectId.Parse receives the bytes that RetrieveDataFromDomainEntityId took from
                // the DomainEntityId; if no instance has that id, the provider returns null
                // instead of an adapter.
                ObjectId id = ObjectId.Parse(idData);
                return this.CoreContext.LookupInstance(id);
            }


            public Welrator.PlcLanguages.VatService.VatService GetVatService(ICoreObject varTableCoreObject)
            {
                // The VatService comes from the working context that the core object itself
                // provides, not from m_WorkingContext; the direct casts throw if the service or
                // the loaded DLC has another type.
                IWorkingContextProvider workingContextProvider = (IWorkingContextProvider)varTableCoreObject.GetService(typeof(IWorkingContextProvider));
                return (Welrator.PlcLanguages.VatService.VatService)workingContextProvider.WorkingContext.DlcManager.Load("PlcLanguages.VatService");
            }

            private IWorkingContextProvider GetCoreWorkingContextProvider(ICoreObject coreObject)
            {
                return (IWorkingContextProvider)coreObject.GetService(typeof(IWorkingContextProvider));
            }

            public IVarTableInfo CreateVarTableInfo(ICoreObject varTableCoreObject)
            {
                IWorkingContextProvider workingContextProvider = (IWorkingContextProvider)varTableCoreObject.GetService(typeof(IWorkingContextProvider));
                Welrator.PlcLanguages.VatService.VatService vatService = (Welrator.PlcLanguages.VatService.VatService)workingContextProvider.WorkingContext.DlcManager.Load("PlcLanguages.VatService");

                // Builds the same VarTableInfo that VatServiceNavigator.CreateVarTableInfo builds:
                // a storage over the core object, its ident manager, and a line factory bound to
                // the VatService.
                var varTableStorage = new VarTableStorage(varTableCoreObject, null);
                var identManager = varTableCoreObject.GetIdentManagerFor();
                var varTableInfo = new VarTableInfo(varTableStorage, identManager, varTableCoreObject.Id, new VarLineInfoFactory(varTableCoreObject, vatService), IecplUtilitiesFacade.Instance);
                // The entity id factory is resolved from the DLC's working context, but the
                // adapter creates its EntityId with the core object's working context.
                return new VarTableInfoAdapter(varTableInfo, this.m_WorkingContext.DlcResolver.Get<IDomainEntityIdFactory>(), GetCoreWorkingContextProvider(varTableCoreObject).WorkingContext);
            }

            public byte[] RetrieveDataFromDomainEntityId(DomainEntityId id)
            {
                return id.GetData();
            }
        }
        #endregion

        #endregion
    }
}
