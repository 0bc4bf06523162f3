using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PropertyAdapters;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View
{
    /// <summary>
    /// A control of the master secret page whose state follows business-logic adapters it depends on: any change of
    /// them shows the control anew. The password dialogs it opens are run as commands; a command leaves the dialog's
    /// result (null when the user cancelled) as its context object.
    /// </summary>
    internal abstract class MasterSecretDependentUIAdapter : BaseMasterSecretUIAdapter
    {
        protected readonly IList<IPropertyAdapter> m_DependentPropertyAdapters;

        protected MasterSecretDependentUIAdapter(string propertyName, Type propertyType, IEnumerable<IPropertyAdapter> dependentPropertyAdapters,
            string messageId, string cascadedTextId, string orderNumber, string objectId, string projectId)
            : base(propertyName, propertyType, messageId, cascadedTextId, orderNumber, objectId, projectId)
        {
            m_DependentPropertyAdapters = dependentPropertyAdapters?.Where(adapter => adapter != null).ToList() ?? new List<IPropertyAdapter>();
        }

        public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                base.PropertyChanged += value;
                foreach (var dependentPropertyAdapter in m_DependentPropertyAdapters)
                {
                    dependentPropertyAdapter.PropertyChanged += DependentPropertyAdapter_PropertyChanged;
                }
            }
            remove
            {
                base.PropertyChanged -= value;
                foreach (var dependentPropertyAdapter in m_DependentPropertyAdapters)
                {
                    dependentPropertyAdapter.PropertyChanged -= DependentPropertyAdapter_PropertyChanged;
                }
            }
        }

        private void DependentPropertyAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            Refresh(PropertyChangedReason.All, true);
        }

        /// <summary>Whether the dependent adapter with the property name holds true (false where there is none).</summary>
        protected bool IsDependentSet(string propertyName)
        {
            IPropertyAdapter adapter = m_DependentPropertyAdapters.FirstOrDefault(a => a.PropertyName == propertyName);
            return adapter != null && Convert.ToBoolean(adapter.PropertyValue);
        }

        /// <summary>Runs the password dialog command; the password(s) the user confirmed, or null.</summary>
        protected static IMasterSecretPasswordDialogResult ShowPasswordDialog(IPasswordDialogCommand passwordDialogCommand, string dialogCommandId)
        {
            return passwordDialogCommand?.ExecuteCommand(dialogCommandId)?.ContextObject as IMasterSecretPasswordDialogResult;
        }

        /// <summary>Whether a common command's result is a success.</summary>
        protected static bool Succeeded(CommonCommandResult result)
        {
            return result == CommonCommandResult.OK;
        }
    }
}
