/*
 * Maps UI property names to UI adapters for CPU access-level protection, using the
 * "AccessLevelProtection" business-logic adapter. "AccessLevelUi" gets an AccessLevelUiAdapter
 * with the selectable levels. The failsafe and full-access password names get an
 * AccessUiPasswordAdapter wired to their "configured" flag and to the level adapter, with a
 * PasswordTypeEditor built from the CPU configuration's working context. Missing flag or level
 * adapters and unknown names give null.
 */
using System.Collections.Generic;
using System.Security;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.View;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.PropertyAdapters
{
    class ProtectionPropertyAdapterFactory: IProtectionPropertyAdapterFactory
    {
        /// <summary>
        /// CPU object passed to every password adapter and used to reach the working context for
        /// the type editor.
        /// </summary>
        readonly ICoreObject m_CpuCommon; 

        /// <summary>
        /// List capacity: four standard levels plus the optional failsafe level.
        /// </summary>
        const int MaximumAccessLevel = 5;
        
        internal ProtectionPropertyAdapterFactory(ICoreObject cpuCommon)
        {
            m_CpuCommon = cpuCommon;
        }        
        /// <summary>
        /// Each call builds new adapters; nothing is cached between requests.
        /// </summary>
        IPropertyAdapter IProtectionPropertyAdapterFactory.CreatePropertyAdapter(string propertyName, IPropertyContainer blPropertyContainer, bool isFailsafeSupported)
        {   
            switch (propertyName)
            {
                // The returned adapter forwards to the "AccessLevelProtection" adapter, so both
                // read the same value.
                case "AccessLevelUi":
                    var accessLevelAdapter = blPropertyContainer["AccessLevelProtection"];
                    if (accessLevelAdapter == null)
                    {
                        return null;
                    }
                    return new AccessLevelUiAdapter(propertyName, accessLevelAdapter) { NamedValues = GetNamedValues(isFailsafeSupported) };                    

                // The failsafe and full-access fields differ only in their flag key and property
                // name; AccessUiPasswordAdapter uses that name to match its own level.
                case "FailsafeAccessPasswordUi":
                    var isFailSafeAccessLevelPasswordAdapter = blPropertyContainer["IsFailSafeAccessLevelPasswordConfigured"];
                    return CreateAccessPasswordUiAdapter(propertyName, isFailSafeAccessLevelPasswordAdapter, blPropertyContainer);

                case "FullAccessPasswordUi":
                    var isAccessLevelPasswordAdapter = blPropertyContainer["IsAccessLevelPasswordConfigured"];
                    return CreateAccessPasswordUiAdapter(propertyName, isAccessLevelPasswordAdapter, blPropertyContainer);
                
                default:
                    return null;
            }            
        }
        #region Private methods
        /// <summary>
        /// Only the flag adapter is checked for null; the level adapter is passed on as found.
        /// </summary>
        IPropertyAdapter CreateAccessPasswordUiAdapter(string propertyName, IPropertyAdapter dependentPasswordAdapter, IPropertyContainer blPropertyContainer)
        {
            if (dependentPasswordAdapter == null)
            {
                return null;
            }
            var accessLeveAdapter = blPropertyContainer["AccessLevelProtection"];
            // The type editor is built from the working context of the CPU's configuration object.
            return new AccessUiPasswordAdapter(propertyName, dependentPasswordAdapter, m_CpuCommon, accessLeveAdapter) { TypeEditor = new PasswordTypeEditor(m_CpuCommon.GetConfigObject().HwcnBasicsFacade.WorkingContext) };            
        }

        /// <summary>
        /// Full, read, HMI and no access in that order. Failsafe support inserts FailsafeAccess at
        /// index 0, giving five entries; otherwise there are four.
        /// </summary>
        List<NamedValue> GetNamedValues(bool isFailsafeSupported)
        {
            var namedValues = new List<NamedValue>(MaximumAccessLevel)
                        {
                            new NamedValue(new MultiLanguageString(DialogResource.Column_Protection_first) as IMultiLanguageString, (uint)ProtectionAccessLevel.FullAccess),
                            new NamedValue(new MultiLanguageString(DialogResource.Column_Protection_Second) as IMultiLanguageString , (uint)ProtectionAccessLevel.ReadAccess),
                            new NamedValue(new MultiLanguageString(DialogResource.Column_Protection_third) as IMultiLanguageString , (uint)ProtectionAccessLevel.HmiAccess),
                            new NamedValue(new MultiLanguageString(DialogResource.Column_Protection_fourth) as IMultiLanguageString , (uint)ProtectionAccessLevel.NoAccess)
                        };
            if(isFailsafeSupported)
            {
                namedValues.Insert(0, new NamedValue(new MultiLanguageString(DialogResource.Column_Protection_fifth) as IMultiLanguageString, (uint)ProtectionAccessLevel.FailsafeAccess));
            }
            return namedValues;
        }
    }
    #endregion
}
