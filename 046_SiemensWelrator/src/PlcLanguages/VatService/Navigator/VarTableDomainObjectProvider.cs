using System;
using System.Collections.Generic;
using Siemens.Automation.DomainObject;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.Vat;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.VAT.DOL;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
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
    internal class VarTableDomainObjectProvider : IDomainObjectProvider
    {
        private readonly IServices m_Services;

        #region c'tor

        /// <summary>
        ///  c'tor
        /// </summary>
        /// <param name="services">Services instance</param>
        public VarTableDomainObjectProvider(IServices services)
        {
            // Precondition(s)
            if (services == null)
            {
                throw new ArgumentNullException("services");
            }
            // Initialize
            m_Services = services;
        }
        #endregion

        #region GetDomainObject

        /// <summary>
        ///  Read the VarTableInfo based on the DomainEntityId
        /// </summary>
        /// <param name="role">the role</param>
        /// <param name="id">the VarTableInfo instance Id</param>
        /// <returns>The corresponding domainObject</returns>
        public IDomainObject TryGet(Type role, DomainEntityId id)
        {
            if (role == null)
            {
                throw new ArgumentNullException("role");
            }
            // Only the IVarTableInfo role is answered; others get null.
            if (!s_SupportedTypes.Contains(role))
            {
                return null;
            }
            // Getting the bytes and finding the object both go through IServices, so a test can
            // stand in for either step.
            byte[] idData = m_Services.RetrieveDataFromDomainEntityId(id);
            ICoreObject varTableCoreObject = m_Services.GetCoreObjectByIdData(idData);
            // An id whose object no longer exists yields null rather than an exception.
            if (varTableCoreObject == null)
            {
                return null;
            }
            IVarTableInfo varTableInfoAdapter = this.m_Services.CreateVarTableInfo(varTableCoreObject);
            return varTableInfoAdapter;
        }
        #endregion // GetDomainObject

        #region Private

        private static readonly HashSet<Type> s_SupportedTypes = new HashSet<Type>
        {
            typeof(IVarTableInfo),     // This means the vartableinfo is supported
        };
        #endregion // Private
        #region IServices

        /// <summary>
        /// The seams the provider depends on; the simulator implementation is in
        /// VarTableDomainObjectProviderDlc.
        /// </summary>
        public interface IServices
        {
            /// <summary>
            /// Get a ICoreObject by IdData
            /// </summary>
            /// <param name="idData"></param>
            /// <returns>the corresponding ICoreObject</returns>
            ICoreObject GetCoreObjectByIdData(byte[] idData);

            /// <summary>
            /// Gets the vatService from a coreobject
            /// </summary>
            /// <param name="varTableCoreObject"></param>
            /// <returns>The relevant <see cref="VatService"/> </returns>
            Siemens.Welrator.PlcLanguages.VatService.VatService GetVatService(ICoreObject varTableCoreObject);

            /// <summary>
            /// Creates the VarTableInfo which implements ITableInfo
            /// </summary>
            /// <param name="varTableCoreObject">A Core object which represents a table</param>
            IVarTableInfo CreateVarTableInfo(ICoreObject varTableCoreObject);

            /// <summary>
            /// Retrieves the data from the specified DomainEntityId
            /// </summary>
            /// <param name="id"></param>
            /// <returns>The data of the specified DomainEntityId</returns>
            byte[] RetrieveDataFromDomainEntityId(DomainEntityId id);
        } // interface IServices
        #endregion // IServices
    }
}
