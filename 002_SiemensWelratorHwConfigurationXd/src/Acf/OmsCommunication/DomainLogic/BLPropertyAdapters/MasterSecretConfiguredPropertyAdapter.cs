/*
 * Exposes a read-only Boolean property telling whether a master secret is configured for a CPU
 * common module. GetPropertyAdapter wraps the module in a ThinPropertyAdapter whose get handler
 * runs IsMasterSecretConfigured. That method asks the module's config object to execute a generic
 * method and reads back its result on every get. Nothing is cached, and there is no set handler.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DomainLogic.BLPropertyAdapters
{
    internal class MasterSecretConfiguredPropertyAdapter : ICommunicationPropertyAdapter
    {
        #region Public Members

        internal MasterSecretConfiguredPropertyAdapter(ICoreObject cpuCommonModule)
        {
            coreModule = cpuCommonModule;
        }

        #endregion

        #region ICommunicationPropertyAdapter Members

        public IPropertyAdapter GetPropertyAdapter(string propertyName)
        {
            ThinPropertyAdapter thinPropAdapter = new ThinPropertyAdapter(this, coreModule)
            {
                PropertyName = propertyName,
                PropertyType = typeof(Boolean),
                GetHandler = GetMasterSecretConfigured,
                AttributesToObserve = m_AttributeObserve
            };

            return thinPropAdapter;
        }

        #endregion

        #region private methods
        private object GetMasterSecretConfigured(PropertyAdapterBase propertyAdapter)
        {
            return IsMasterSecretConfigured();
        }

        /// <summary>
        /// Each call builds fresh method data, runs it through the module's base actions and
        /// unboxes ReturnValue. If the call leaves null or a non-bool value there, the cast throws.
        /// </summary>
        bool IsMasterSecretConfigured()
        {
            var cpuCommon = coreModule.GetConfigObject();
            var methodData = cpuCommon.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "MasterSecretConfiguredGenericMethod";
            cpuCommon.BaseActions.CallMethod(methodData);
            return (bool)methodData.ReturnValue;
        }
        #endregion

        #region Private Members

        private readonly ICoreObject coreModule;
        private readonly IEnumerable<string> m_AttributeObserve = new List<string>() { "IsMasterSecretConfigured" };

        #endregion
    }
}
