/*
 * Maps UI property names to UI adapters for the legacy access-level settings of a CPU, wrapping
 * business-logic adapters taken from a container by fixed keys. Each call builds one
 * AccessProtectionViewModel and gives it to any password adapter made in that call. Access-level
 * names get a list of selectable levels. Password names look up their "configured" flag adapter
 * and the "AccessLevel" adapter, and attach an Extended-policy type editor from a factory resolved
 * in the view working context. A missing flag or level adapter, or an unknown name, gives null.
 */
using System.Collections.Generic;
using System.Security;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.EditorSupport.PvcUI;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins._Factories;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.PropertyAdapters
{
    /// <summary>
    /// Implements ILegacyPropertyAdapterFactory explicitly, so it is reached only through that
    /// interface.
    /// </summary>
    class LegacyPropertyAdapterFactory: ILegacyPropertyAdapterFactory
    {
        readonly ICoreObject m_CpuCommon;
        /// <summary>
        /// View working context taken once at construction; its DlcResolver supplies the password
        /// type-editor factory on every password request.
        /// </summary>
        readonly IWorkingContext m_viewWorkingContext;

        /// <summary>
        /// List capacity: four standard levels plus the optional failsafe level.
        /// </summary>
        const int m_MaximumLegacyAccessLevel = 5;
        
        internal LegacyPropertyAdapterFactory(ICoreObject cpuCommon)
        {
            m_CpuCommon = cpuCommon;
            m_viewWorkingContext = SecurityWizardHelper.GetViewWorkingContext();
        }

        IPropertyAdapter ILegacyPropertyAdapterFactory.CreateLegacyPropertyAdapter(string propertyName, IPropertyContainer blPropertyContainer, bool isFailSafeSupported)
        {   
            // Created fresh for every request, before the name is checked, and built from the
            // CPU's configuration object.
            IAccessProtectionViewModel accessProtectionViewModel = new AccessProtectionViewModel(new PLCAccessConfigurationUIAdaptersFactory(m_CpuCommon.GetConfigObject()));

            switch (propertyName)
            {
                // "AccessLevelUi" gets AccessLevelUmacUiAdapter and "LegacyAccessLevelUi" gets
                // AccessLevelUiAdapter; both wrap the "AccessLevel" adapter and get the same level
                // list.
                case "AccessLevelUi":
                    var accessLevelAdapter = blPropertyContainer["AccessLevel"];
                    if (accessLevelAdapter == null)
                    {
                        return null;
                    }
                    return new AccessLevelUmacUiAdapter(propertyName, accessLevelAdapter) { NamedValues = GetLegacyNamedValues(isFailSafeSupported) };

                case "LegacyAccessLevelUi":
                    var legacyAccessLevelAdapter = blPropertyContainer["AccessLevel"];
                    if (legacyAccessLevelAdapter == null)
                    {
                        return null;
                    }
                    return new AccessLevelUiAdapter(propertyName, legacyAccessLevelAdapter) { NamedValues = GetLegacyNamedValues(isFailSafeSupported) };

                // The failsafe field depends on the "IsFullAccessFailSafePasswordConfigured" flag.
                case "FailsafeAccessPasswordUi":
                    var isFailSafeAccessConfiguredPasswordAdapter = blPropertyContainer["IsFullAccessFailSafePasswordConfigured"];
                    return CreateFailSafeAccessPasswordUiAdapter(propertyName, isFailSafeAccessConfiguredPasswordAdapter, accessProtectionViewModel, blPropertyContainer);

                // This name is both the requested property name and the container key of the flag,
                // and only this case passes isFailSafeSupported on.
                case "IsFullAccessPasswordConfigured":
                    var isFullAccessConfiguredPasswordAdapter = blPropertyContainer["IsFullAccessPasswordConfigured"];
                    return CreateAccessPasswordUiAdapter(propertyName, isFullAccessConfiguredPasswordAdapter, accessProtectionViewModel, isFailSafeSupported, blPropertyContainer);

                // Read and HMI fields share one helper, and the boolean selects the adapter type.
                case "ReadAccessPasswordUi":
                    var isReadAccessConfiguredPasswordAdapter = blPropertyContainer["IsReadAccessPasswordConfigured"];
                    return CreateHMIAndReadAccessPasswordUiAdapter(propertyName, isReadAccessConfiguredPasswordAdapter, true, accessProtectionViewModel, blPropertyContainer);
                case "HmiAccessPasswordUi":
                    var isHmiAccessConfiguredPasswordAdapter = blPropertyContainer["IsHmiAccessPasswordConfigured"];
                    return CreateHMIAndReadAccessPasswordUiAdapter(propertyName, isHmiAccessConfiguredPasswordAdapter, false, accessProtectionViewModel, blPropertyContainer);
                
                default:
                    return null;
            }
        }
        /// <summary>
        /// The type-editor factory is resolved before the null check, and the "AccessLevel" adapter
        /// is passed on without the null check applied to the flag adapter.
        /// </summary>
        IPropertyAdapter CreateAccessPasswordUiAdapter(string propertyName, IPropertyAdapter dependentPasswordAdapter, IAccessProtectionViewModel accessProtectionViewModel, bool isFailSafeSupported, IPropertyContainer blPropertyContainer)
        {
            IPasswordConfigurationTypeEditorFactory typeEditorFactory;
            m_viewWorkingContext.DlcResolver.TryGet(out typeEditorFactory);

            if (dependentPasswordAdapter == null)
            {
                return null;
            }

            var accessLevelAdapter = blPropertyContainer["AccessLevel"];
            // The editor uses the Extended password policy, as do the failsafe, read and HMI
            // fields below.
            return new AccessUiPasswordLegacyAccessControlAdapter(propertyName, dependentPasswordAdapter, m_CpuCommon, accessProtectionViewModel, isFailSafeSupported, accessLevelAdapter) { TypeEditor = typeEditorFactory.CreateTypeEditor(ProtectionPasswordValidator.PasswordPolicyType.Extended) };
        }
        IPropertyAdapter CreateFailSafeAccessPasswordUiAdapter(string propertyName, IPropertyAdapter dependentPasswordAdapter, IAccessProtectionViewModel accessProtectionViewModel, IPropertyContainer blPropertyContainer)
        {
            IPasswordConfigurationTypeEditorFactory typeEditorFactory;
            m_viewWorkingContext.DlcResolver.TryGet(out typeEditorFactory);

            if (dependentPasswordAdapter == null)
            {
                return null;
            }
            var accessLevelAdapter = blPropertyContainer["AccessLevel"];
            return new AccessUiFailSafePasswordLegacyAccessControlAdapter(propertyName, dependentPasswordAdapter, m_CpuCommon, accessProtectionViewModel, accessLevelAdapter) { TypeEditor = typeEditorFactory.CreateTypeEditor(ProtectionPasswordValidator.PasswordPolicyType.Extended) };
        }
        IPropertyAdapter CreateHMIAndReadAccessPasswordUiAdapter(string propertyName, IPropertyAdapter dependentPasswordAdapter, bool IsReadAccess, IAccessProtectionViewModel accessProtectionViewModel, IPropertyContainer blPropertyContainer)
        {
            IPasswordConfigurationTypeEditorFactory typeEditorFactory;
            m_viewWorkingContext.DlcResolver.TryGet(out typeEditorFactory);

            if (dependentPasswordAdapter == null)
            {
                return null;
            }

            var accessLevelAdapter = blPropertyContainer["AccessLevel"];
            PropertyAdapterBase propertyAdapterBase;
            if(IsReadAccess)
            {
                // The HMI adapter takes no property name, unlike the read-access adapter.
                propertyAdapterBase = new ReadAccessUiPasswordAdapter(propertyName, m_CpuCommon, dependentPasswordAdapter, accessProtectionViewModel, accessLevelAdapter);
            } else 
            {
                propertyAdapterBase = new HMIAccessUiPasswordAdapter(m_CpuCommon, dependentPasswordAdapter, accessProtectionViewModel, accessLevelAdapter);
            }
            
            // TypeEditor is set through the common base type so both branches share one
            // assignment.
            propertyAdapterBase.TypeEditor = typeEditorFactory.CreateTypeEditor(ProtectionPasswordValidator.PasswordPolicyType.Extended);
            return propertyAdapterBase;
        }

        /// <summary>
        /// Builds the selectable levels in the order full, read, HMI and no access. When failsafe
        /// is supported its entry is inserted at index 0, giving five entries that start with
        /// FailsafeAccess; otherwise there are four.
        /// </summary>
        List<NamedValue> GetLegacyNamedValues(bool isFailsafeSupported)
        {
            var namedValues = new List<NamedValue>(m_MaximumLegacyAccessLevel)
                        {
                            new NamedValue(new MultiLanguageString(Resources.DialogResource.Column_Protection_first) as IMultiLanguageString, (uint)ProtectionAccessLevel.FullAccess),
                            new NamedValue(new MultiLanguageString(Resources.DialogResource.Column_Protection_Second) as IMultiLanguageString , (uint)ProtectionAccessLevel.ReadAccess),
                            new NamedValue(new MultiLanguageString(Resources.DialogResource.Column_Protection_third) as IMultiLanguageString , (uint)ProtectionAccessLevel.HmiAccess),
                            new NamedValue(new MultiLanguageString(Resources.DialogResource.Column_Protection_fourth) as IMultiLanguageString , (uint)ProtectionAccessLevel.NoAccess)
                        };
            if(isFailsafeSupported)
            {
                namedValues.Insert(0, new NamedValue(new MultiLanguageString(Resources.DialogResource.Column_Protection_fifth) as IMultiLanguageString, (uint)ProtectionAccessLevel.FailsafeAccess));
            }
            return namedValues;            
        }
    }
}
