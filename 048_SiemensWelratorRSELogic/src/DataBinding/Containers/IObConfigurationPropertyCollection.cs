/*
 * Builds the list of OB configuration containers for one OB configuration type. Init may run only
 * once. It checks its arguments, stores the type and instance data, and takes the block service
 * from the given service provider. It then fills the list: OBConfigurationService narrows the
 * PLC's supported OBs to those supported for the type, and each remaining OB gets a container.
 * That container records whether the OB already exists on the CPU and whether an RSE call may be
 * inserted into it.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.DataBinding.Containers;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic.Services;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Containers
{
    public class IobConfigurationPropertyCollection : List<IPropertyContainer>, IOBConfigurationPropertyCollection
    {
        #region private members

        private OBConfigurationType m_OBConfigurationType;
        private IRseInstanceData m_InstanceData;
        private IRseBlockService m_RseBlockService;
        /// <summary>
        /// Set only after the list is filled, so the fill method's own guard sees false during the
        /// first Init. If filling throws, Init can be called again.
        /// </summary>
        private bool m_InitCalled = false;

        #endregion

        #region public interface

        public void Init(OBConfigurationType obConfigurationType, IRseInstanceData instanceData, IList<int> plcSupportedObs, IServiceProvider serviceProvider)
        {
            if (instanceData == null)
            {
                throw new ArgumentNullException("instanceData");
            }

            if (plcSupportedObs == null)
            {
                throw new ArgumentNullException("plcSupportedObs");
            }

            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }

            if (m_InitCalled)
            {
                throw new InvalidOperationException("No reinitialization supported");
            }

            if (m_InitCalled)
            {
                throw new InvalidOperationException("Allready initalised. Reinit not supported.");
            }

            m_OBConfigurationType = obConfigurationType;
            m_InstanceData = instanceData;

            // The block service is looked up here but used only when at least one supported OB
            // remains after filtering.
            m_RseBlockService = (IRseBlockService)serviceProvider.GetService(typeof(IRseBlockService));

            CreateOBConfigurationDataBasedOnExistingOBs(plcSupportedObs);

            m_InitCalled = true;
        }

        /// <summary>
        /// Creates the OB configuration data based on existing obs.
        /// </summary>
        /// <param name="plcSupportedObs">The OBs supported by the PLC.</param>
        private void CreateOBConfigurationDataBasedOnExistingOBs(IList<int> plcSupportedObs)
        {
            if (m_InitCalled)
            {
                throw new InvalidOperationException("Data allready initalised.");
            }

            // When the filtered list is empty, no containers are added and the block service is
            // never called, so the collection stays empty.
            IList<int> supportedRseOBs = OBConfigurationService.GetRseSupportedOBs(plcSupportedObs, m_OBConfigurationType);

            if (supportedRseOBs.Count > 0)
            {
                // The existing OB numbers are read once from the CPU core object and reused for
                // every OB in the loop.
                IList<int> existingOBs = m_RseBlockService.GetListOfExistingOBNumbers(m_InstanceData, m_InstanceData.CpuCoreObject);

                IList<int> unallowedErrorOBs = OBConfigurationService.GetErrorOBNumbersWhereAnRSECallIsNotAllowed(supportedRseOBs);

                foreach (var obNumber in supportedRseOBs)
                {
                    bool exists = existingOBs.Contains(obNumber);
                    // An OB found in the list of error OBs where an RSE call is not allowed gets
                    // false, and every other supported OB gets true. For example, supported OBs 1
                    // and 82, with only 82 disallowed, give containers with flags (1, true) and
                    // (82, false), each with its own exists flag.
                    bool insertCallIsRequired = !unallowedErrorOBs.Contains(obNumber);

                    IOBConfigurationDataPropertyContainer obConfig = (IOBConfigurationDataPropertyContainer)InstanceFactory.CreateInstance(typeof(IOBConfigurationDataPropertyContainer));

                    obConfig.Init(m_InstanceData, obNumber, exists, insertCallIsRequired);

                    // Containers are added in the order of the filtered list.
                    Add(obConfig);
                }           
            }
        }

        #endregion

        #region IOBConfigurationPropertyCollection implementation
        public event CollectionChangedEventHandler CollectionChangedEvent;
        private void OnCollectionChanged(object sender, CoreObjectCollectionChangedEventArgs e)
        {
            if (CollectionChangedEvent != null)
            {
                CollectionChangedEvent(sender, e);
            }
        }

        #endregion
    }
}
