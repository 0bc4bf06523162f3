/*
 * Declares the master secret view model. CreatePropertyAdapters builds the adapters, and six
 * properties expose them for encryption, configured state, setup, change, reset and protect-all
 * data. It also declares a check of whether the PLC is secured with a master secret.
 */
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel
{
    /// <summary>
    /// Interface for masterSecret view model.
    /// </summary>
    internal interface IMasterSecretViewModel
    {
        void CreatePropertyAdapters();

        IPropertyAdapter AllowEncryptMasterSecretAdapter { get; }
        
        IPropertyAdapter IsMasterSecretConfiguredAdapter { get; }
        
        IPropertyAdapter MasterSecretSetupAdapter { get; }
        
        IPropertyAdapter MasterSecretChangeAdapter { get; }
        
        IPropertyAdapter MasterSecretResetAdapter { get; }

        IPropertyAdapter MasterSecretProtectAllPlcConfigData { get; }

        bool IsPlcSecuredWithMasterSecret();
    }
}
