/*
 * Holds the data-binding properties for a single OB: its number, whether it exists, and the
 * options to create it and to insert an RSE call. Init may run only once. It adds six adapters
 * that share the OB number and the instance data, and OBExistsAdapter also receives the instance
 * data's CPU core object. GetService returns this container only for IPropertyContainer queries.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Exceptions;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.DataBinding.Containers;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic.DataBinding.Adapters;
using Siemens.Welrator.Rse.Logic.Services;
using System;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Containers
{
    public class OBConfigurationDataPropertyContainer : PropertyContainerBase, IOBConfigurationDataPropertyContainer
    {
        #region private members

        private bool m_InsertRSECallIsAllowed = false;

        private bool m_InitCalled = false;

        #endregion

        #region constructors

        internal OBConfigurationDataPropertyContainer()
        {
        }

        #endregion

        #region IOBConfigurationDataPropertyContainer implementation

        /// <summary>
        /// Only rseInstanceData is checked. The same insertRSECallIsAllowed value goes to both the
        /// create-OB adapter and the insert-call adapter.
        /// </summary>
        public void Init(IRseInstanceData rseInstanceData, int obNumber, bool obExists, bool insertRSECallIsAllowed)
        {
            if (rseInstanceData == null)
            {
                throw new ArgumentNullException("rseInstanceData");
            }

            if (m_InitCalled)
            {
                throw new InvalidOperationException("Init allready called. No reinit supported");
            }

            // Set before the adapters are added, so a failing adapter constructor still prevents a
            // second Init.
            m_InitCalled = true;

            Add(new OBNumberAdapter(obNumber, this, rseInstanceData));
            Add(new CreateOBAdapter(rseInstanceData, this, obNumber, insertRSECallIsAllowed));
            Add(new InsertRseCallAdapter(rseInstanceData,this, obNumber, insertRSECallIsAllowed));
            Add(new OBExistsAdapter(obNumber, rseInstanceData.CpuCoreObject, this, rseInstanceData, rseInstanceData));
            Add(new EnableRseAdapter(this, rseInstanceData));
            Add(new NetworkFaultsAsMaintenanceAdapter(this, rseInstanceData));

            m_InsertRSECallIsAllowed = insertRSECallIsAllowed;
        }

        #endregion

        #region IServiceProvider implementation

        /// <summary>
        /// Returns the instance for IPropertyContainer interface queries.
        /// </summary>
        /// <param name="serviceType">The requested type.</param>
        /// <returns>
        /// The instance for IPropertyContainer interface queries.
        /// </returns>
        public Object GetService(Type serviceType)
        {
            // Matches the exact type only. A null type or any other type, including a derived
            // interface, returns null.
            return (serviceType != null && serviceType.Equals(typeof(Siemens.Automation.Basics.DataBinding.IPropertyContainer)))
                ? this
                : null;
        }
        #endregion
    }
}
