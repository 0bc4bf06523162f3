using System;
using System.Globalization;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.BLPropertyAdapter
{
    /// <summary>
    /// Binds whether the delete confirmation for dynamic certificates is shown again to a property
    /// of the common submodule.
    /// </summary>
    class ShowDynamicCertDeleteDialogAdapter
    {
        private readonly IShowDynamicCertDeleteDialogRole m_ShowDynamicCertDeleteDialogAgainRole;
        private readonly ICoreObject m_CpuCommonModule;

        /// <summary>
        /// To initialize the ShowDynamicCertDeleteDialogAdapter class
        /// </summary>
        /// <param name="showDynamicCertDeleteDialogAgainRole">IShowDynamicCertDeleteDialogRole</param>
        /// <param name="cpuCommonModule"></param>
        public ShowDynamicCertDeleteDialogAdapter(IShowDynamicCertDeleteDialogRole showDynamicCertDeleteDialogAgainRole, IConfigObject cpuCommonModule)
        {
            this.m_ShowDynamicCertDeleteDialogAgainRole = showDynamicCertDeleteDialogAgainRole;
            this.m_CpuCommonModule = cpuCommonModule.ConfigObject.CoreObject;
        }

        /// <summary>
        /// To create the adapter in respond to the property name
        /// </summary>
        /// <param name="propertyName">name of the property</param>
        /// <returns>Property adapter</returns>
        public IPropertyAdapter GetPropertyAdapter(string propertyName)
        {
            var adapter = new ThinPropertyAdapter(this, m_CpuCommonModule);
            adapter.PropertyName = propertyName;
            adapter.PropertyType = typeof(bool);
            adapter.GetHandler = GetDialougeState;
            adapter.SetHandler = SetDialougeState;
            // Unlike the account locking adapters, AttributesToObserve is left unset here.
            return adapter;
        }

        /// <summary>
        /// To get the value of the dialog state.
        /// </summary>
        /// <param name="propertyAdapter">Property adapter of the dialog state</param>
        /// <returns></returns>
        private object GetDialougeState(PropertyAdapterBase propertyAdapter)
        {
            return m_ShowDynamicCertDeleteDialogAgainRole.IsShowDynamicCertDeleteDialog;
        }

        /// <summary>
        /// To set the value of the dialog state checkbox 
        /// </summary>
        /// <param name="propertyAdapter">Property adapter in whose next value the value will enter.</param>
        /// <param name="propertyValue">The value to be seted.</param>
        private void SetDialougeState(PropertyAdapterBase propertyAdapter, object propertyValue)
        {
            // Null becomes false and only "true"/"false" text in any letter case parses; anything
            // else throws FormatException. Invariant culture keeps the result independent of user
            // settings.
            this.m_ShowDynamicCertDeleteDialogAgainRole.IsShowDynamicCertDeleteDialog = Convert.ToBoolean(propertyValue, CultureInfo.InvariantCulture);
        }
    }
}
