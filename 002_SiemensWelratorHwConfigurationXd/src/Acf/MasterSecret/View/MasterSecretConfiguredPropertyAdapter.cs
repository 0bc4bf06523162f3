using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Constants;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View
{
    /// <summary>
    /// The read-only field that shows whether a PLC master secret is configured: masked characters when one is,
    /// the resource text that says none is otherwise; the page replaces the text after a setup or a reset. Enabled
    /// while the configuration data are protected.
    /// </summary>
    internal class MasterSecretConfiguredPropertyAdapter : MasterSecretDependentUIAdapter
    {
        internal MasterSecretConfiguredPropertyAdapter(IEnumerable<IPropertyAdapter> dependentPropertyAdapters, IPropertyAdapter blPropertyAdapter,
            string orderNumber, string objectId, string projectId)
            : base(MasterSecretConstants.IsMasterSecretConfigured, typeof(string), dependentPropertyAdapters, MasterSecretConstants.PLCMasterSecretTextBoxAdapter, string.Empty, orderNumber, objectId, projectId)
        {
            ReadOnly = true;
            bool isConfigured = blPropertyAdapter != null && Convert.ToBoolean(blPropertyAdapter.PropertyValue, CultureInfo.InvariantCulture);
            base.PropertyValue = isConfigured ? MasterSecretConstants.PasswordText : new MultiLanguageString(MasterSecretConstants.PasswordDefaultText, typeof(MasterSecretResources)).ToString();
        }

        public override bool Enable
        {
            get => IsDependentSet(MasterSecretConstants.AllowedEncryptdranoTorSecret);
            set => base.Enable = value;
        }
    }
}
