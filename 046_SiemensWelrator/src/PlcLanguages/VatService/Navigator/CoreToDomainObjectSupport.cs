/*
 * Maps a core object to a variable table domain object for the IVarTableInfo role.
 * TryGetDomainObject checks the requested role against a one-entry set. For that role it asks the
 * injected dependencies for the core object's VatService, builds an ITableInfo from both, and
 * wraps that as the IVarTableInfo it returns. Descriptions declares that core objects of both the
 * force table and the variable table type ids map to that same role.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.Vat;
using Siemens.Welrator.Lang.Model.Debugging;

namespace Siemens.Welrator.PlcLanguages.VatService.Navigator
{
    internal class CoreToDomainObjectSupport : ICoreToDomainObjectSupport
    {
        #region c'tor

        /// <summary>
        /// Fails fast on a null dependencies object, so TryGetDomainObject can call m_Dependencies
        /// without further checks.
        /// </summary>
        public CoreToDomainObjectSupport(IDependencies dependencies)
        {
            if (dependencies == null)
            {
                throw new ArgumentNullException("dependencies");
            }

            m_Dependencies = dependencies;
        }
        #endregion

        #region ICoreToDomainObjectSupport

        public IDomainObject TryGetDomainObject(Type role, ICoreObject coreObject)
        {
            if (role == null)
            {
                throw new ArgumentNullException("role");
            }
            // Any role other than IVarTableInfo, such as ICoreObject, gives null rather than an
            // exception; only a null role throws.
            if (!s_SupportedTypes.Contains(role))
            {
                return null;
            }
            // The three calls form a chain: the VatService and core object feed CreateTableInfo,
            // and that table info with the same core object feeds CreateVarTableInfo.
            VatService vatService = m_Dependencies.GetVatService(coreObject);
            ITableInfo tableinfo = m_Dependencies.CreateTableInfo(vatService, coreObject);
            IVarTableInfo varTableInfoAdapter = m_Dependencies.CreateVarTableInfo(tableinfo, coreObject);
            return varTableInfoAdapter;
        }
        #endregion

        #region Private

        private IDependencies m_Dependencies;
        private readonly static HashSet<Type> s_SupportedTypes = new HashSet<Type>()
        {
            typeof(IVarTableInfo),  // This class shows that the VarTableInfo is supported.
        };

        #endregion

        #region public IEnumerable<ICoreToDomainObjectDescription> Descriptions

        /// <summary>
        /// A lazy iterator: each enumeration creates two new descriptions, the force table first
        /// and then the variable table, both tied only to the IVarTableInfo role that
        /// s_SupportedTypes accepts.
        /// </summary>
        public IEnumerable<ICoreToDomainObjectDescription> Descriptions
        {
            get
            {
                var forceTableDescription = new CoreToDomainObjectDescription(
                    VarTableForceData.TypeId,
                    new Type[] { typeof(IVarTableInfo) });
                yield return forceTableDescription;

                var varTableDescription = new CoreToDomainObjectDescription(
                    VarTableData.TypeId,
                    new Type[] { typeof(IVarTableInfo) });
                yield return varTableDescription;
            }
        }

        #endregion

        #region IDependencies

        internal interface IDependencies
        {
            IWorkingContext WorkingContext { get; }
            VatService GetVatService(ICoreObject coreObject);
            ITableInfo CreateTableInfo(VatService vatService, ICoreObject coreObject);
            IVarTableInfo CreateVarTableInfo(ITableInfo varTableInfo, ICoreObject coreObject);
        }

        #endregion
    }
}
