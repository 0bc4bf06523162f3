/*
 * Coordinates master secret handling for one CPU common module on top of a role from the role
 * factory and adapters from the adapter factory. The constructor creates the role once, and every
 * public operation delegates to it, after null checks on passwords where they apply. Operations
 * that involve a redundant pair look up the partner through linked objects and pass it, or null,
 * to the role. The adapter dictionary is rebuilt on each CreatePropertyAdapters call and returned
 * as the same instance.
 */
using System;
using System.Collections.Generic;
using System.Security;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Utility;
using ObjectFrame = Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DomainLogic
{
    internal class MasterSecretManager : IMasterSecretManager
    {
        private readonly IMasterSecretAdapterFactory m_MasterSecretAdapterFactory;
        private readonly IMasterSecretRoleFactory m_MasterSecretRoleFactory;
        /// <summary>
        /// Reused across calls. CreatePropertyAdapters clears and refills it, so a dictionary
        /// returned earlier changes as well.
        /// </summary>
        private readonly Dictionary<string, IPropertyAdapter> m_PropertyAdapters;
        private IMasterSecretRole m_MasterSecretRole;
        private readonly IConfigBase m_CpuCommonModule;

        internal MasterSecretManager(IMasterSecretAdapterFactory masterSecretAdapterFactory,
            IMasterSecretRoleFactory masterSecretRoleFactory,
            IConfigObject cpuCommonModule)
        {
            m_MasterSecretAdapterFactory = masterSecretAdapterFactory;
            m_MasterSecretRoleFactory = masterSecretRoleFactory;

            m_PropertyAdapters = new Dictionary<string, IPropertyAdapter>();

            if(cpuCommonModule is null)
            {
                throw new ArgumentNullException(nameof(cpuCommonModule), @"should not be null");
            }
            m_CpuCommonModule = cpuCommonModule.ConfigObject;

            // Must run after the role factory field is assigned, which is why it comes last in the
            // constructor.
            CreateMasterSecretRole();
        }

        /// <summary>
        /// The two basic entries are always added; the protect-all entry only when the utility
        /// reports it available. The adapter factory returns null for that name otherwise, so the
        /// check keeps a null entry out. If the role does not implement IMasterSecretPropertyRole,
        /// the cast passes null to the factory.
        /// </summary>
        IDictionary<string, IPropertyAdapter> IMasterSecretManager.CreatePropertyAdapters()
        {
            m_PropertyAdapters.Clear();
            m_PropertyAdapters.Add("ProtectPlcConfiguration",
                m_MasterSecretAdapterFactory.CreatePropertyAdapter("ProtectPlcConfiguration", m_MasterSecretRole as IMasterSecretPropertyRole));
            m_PropertyAdapters.Add("IsMasterSecretConfigured",
                m_MasterSecretAdapterFactory.CreatePropertyAdapter("IsMasterSecretConfigured", m_MasterSecretRole as IMasterSecretPropertyRole));

            var masterSecretUtility = new MasterSecretUtility();
            if (masterSecretUtility.IsProtectAllPlcConfigurationDataAvailable(m_CpuCommonModule))
            {
                m_PropertyAdapters.Add("ProtectAllPLCConfigurationData",
                    m_MasterSecretAdapterFactory.CreatePropertyAdapter("ProtectAllPLCConfigurationData", m_MasterSecretRole as IMasterSecretPropertyRole));
            }

            return m_PropertyAdapters;
        }

        bool IMasterSecretManager.SetMasterSecretPassword(SecureString passwordSecureString)
        {
            // A null password returns false without calling the role.
            if (passwordSecureString is null)
            {
                return false;
            }

            return m_MasterSecretRole.SetMasterSecret(passwordSecureString);
        }

        bool IMasterSecretManager.SetAllowMasterSecretPassword(SecureString passwordSecureString, bool isProtectPlcConfiguration)
        {
            // A null password means only the protection flag changes. A given password goes to
            // ReSetMasterSecret, which validates the password and removes the secret; the flag
            // argument plays no part in that case.
            if (passwordSecureString is null)
            {
                return SetProtectPlcConfiguration(isProtectPlcConfiguration);
            }

            return m_MasterSecretRole.ReSetMasterSecret(passwordSecureString);
        }

        bool IMasterSecretManager.ChangeMasterSecretPassword(SecureString oldPassword, SecureString newPassword)
        {
            var result = false;

            // Both passwords are required; if either is null the result is false.
            if (oldPassword is null || newPassword is null)
            {
                return result;
            }

            return m_MasterSecretRole.ChangeMasterSecret(oldPassword, newPassword);
        }
      
        private bool SetProtectPlcConfiguration(bool protectPlcConfiguration)
        {
            return m_MasterSecretRole.SetProtectPlcConfiguration(protectPlcConfiguration);
        }

        void IMasterSecretManager.RestoreMasterSecretConfigurationOnUpload(bool protectAllConfigurationData)
        {
            // On upload the role restores the attributes with an empty password. When a redundant
            // partner exists, the partner's element at position number 5 is passed so the same
            // attributes are written there too.
            var partnerPlc = GetPartnerPlc(NavigationUtilities.GetCpuOfModule(m_CpuCommonModule));
            if (partnerPlc is not null)
            {
                m_MasterSecretRole.RestoreMasterSecretConfiguration(new SecureString(),
                    NavigationUtilities.GetElementByPositionNumber(partnerPlc, 5), protectAllConfigurationData);
            }
            else
            {
                m_MasterSecretRole.RestoreMasterSecretConfiguration(new SecureString(), null, protectAllConfigurationData);
            }
        }

        /// <summary>
        /// isRedundantPlc true follows the redundant partner link, and false follows the leading
        /// redundant partner link. Only the first linked object is used, and null is returned when
        /// there is none.
        /// </summary>
        private IConfigObject GetPartnerPlc(IConfigObject plc, bool isRedundantPlc = true)
        {
            IConfigObject partnerPlc = null;
            // The using block disposes the linked object list after its first entry has been
            // converted.
            using (var linkedObject = plc.ConfigObject.CoreObject.TryGetLinkedObjects(isRedundantPlc ? DeviceItemBaseData.RedundantPartner : DeviceItemBaseData.LeadingRedundantPartner, ObjectFrame.GetLinkedObjectsFlags.ObjectList))
            {
                if (linkedObject is not null && linkedObject.Count > 0)
                {
                    partnerPlc = plc.ConfigObject.HwcnBasicsFacade.GetConfigObject(linkedObject[0]);
                }
            }

            return partnerPlc;
        }

        bool IMasterSecretManager.IsMasterSecretPasswordConfigured()
        {
            return m_MasterSecretRole.IsMasterSecretPasswordConfigured();
        }
       
        bool IMasterSecretManager.ResetPlcConfiguratdranoTorSecretPassword()
        {
            // Passes the leading partner, when found, as the controller for the container reset.
            // Otherwise it passes null, so the module's own controller is used.
            var partnerPlc = GetPartnerPlc(NavigationUtilities.GetCpuOfModule(m_CpuCommonModule), false);
            if (partnerPlc is not null)
            {
                return m_MasterSecretRole.ResetToDefaultMasterSecret(partnerPlc);
            }
            else
            {
                return m_MasterSecretRole.ResetToDefaultMasterSecret(null);
            }
        }
        
        bool IMasterSecretManager.ForceResetToDefaultMasterSecret(IConfigObject controllerTarget)
        {
            // Looks up the leading partner the same way as the reset above and hands it, or null,
            // to the forcing reset.
            var partnerPlc = GetPartnerPlc(NavigationUtilities.GetCpuOfModule(m_CpuCommonModule), false);
            if (partnerPlc is not null)
            {
                return m_MasterSecretRole.ForceResetToDefaultMasterSecret(partnerPlc);
            }
            else
            {
                return m_MasterSecretRole.ForceResetToDefaultMasterSecret(null);
            }
        }
        
        bool IMasterSecretManager.IsMasterSecretPasswordConfigured(SecureString password)
        {
            return m_MasterSecretRole.IsMasterSecretPasswordConfigured(password);
        }

        private void CreateMasterSecretRole()
        {
            m_MasterSecretRole = m_MasterSecretRoleFactory.CreateMasterSecretRole();
        }

        void IMasterSecretManager.CheckPlcConsistancy(ICheckConsistencyMethodData consistencyMethodData)
        {
            // When no password counts as configured, logs a consistency message against the
            // checked object, with that object's name as the message parameter.
            if (!m_MasterSecretRole.IsMasterSecretPasswordConfigured())
            {
                consistencyMethodData.Log(
                    consistencyMethodData.ConfigObject,
                    "AcfMasterSecret-Feedback",
                    "CC_NO_Password_Is_Configured_For_PMS",
#pragma warning disable CA1861 // Prefer 'static readonly' fields over constant array arguments
                    new MessageCellParameters(null, "", false,
                        m_MasterSecretRole.GetNameAttribute(consistencyMethodData.ConfigObject)),
#pragma warning restore CA1861 // Prefer 'static readonly' fields over constant array arguments
                    "ProtectionOfPLCConfigurationDataMenu"
                );
            }
        }
    }
}
