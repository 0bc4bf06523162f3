/*
 * Keeps protection-password and access-control settings of a PLC across a module exchange and an
 * edit export by hooking into the hardware-configuration action framework. InitAcf registers an
 * exchange handler, a consistency check and four callable methods, and adds an edit handler only
 * when the CPU reports a UMAC mode other than Error; PrepareRemove undoes those registrations.
 * ExchangeInit copies the pre-exchange CPU state into the action's custom arguments and schedules
 * steps 6100 and 9000, which read those values back after the exchange. Those steps update
 * password digests and, when the source lacked UMAC mode and the user may manage users and roles,
 * mirror the old protection access level as a function right on a role of the anonymous project
 * user. The edit path adds access-control adapters to exported items, plus UMC server adapters in
 * modes beyond the first legacy one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Automation.Umac.BL.AccessControl.Administration;
using Siemens.Automation.Umac.BL.AccessControl.Authorization;
using Siemens.Automation.Umac.BL.ConfigurationFacade;
using Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject;
using Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration;
using Siemens.Welrator.HwConfiguration.EditorSupport.PvcUI;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword._Enum;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.PlcProtection;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.CommonServices.AccessControl;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword
{
    /// <summary>
    /// Declared as an ACF through the attribute. Its instance state, the cached UMAC mode and the
    /// edit-registration flag, links InitAcf, the edit steps and PrepareRemove.
    /// </summary>
    [Acf("AcfProtectionPasswordEncryptionExchange", 1, 0, 0, 0)]
    public class AcfProtectionPasswordEncryptionExchange : AcfBase
    {
        /// <summary>
        /// Edit modes subscribed in InitAcf, unsubscribed with the same array in PrepareRemove, and
        /// matched literally by the switch in EditPrepare, so a mode added here also needs a case
        /// there.
        /// </summary>
        readonly string[] m_MyEditModes = { "AllReadableEomAttributes", "SelectedReadableEomAttributes" };
        /// <summary>
        /// Key under which ExchangeInit stores the old CPU firmware version; GetPrevFwVersion reads
        /// it back.
        /// </summary>
        readonly string c_PreviousFwVersion = "PrevFwVersion";
        /// <summary>
        /// Key for the possible password digest algorithm version read from the CPU before the
        /// exchange.
        /// </summary>
        readonly string c_PreviousAlgorithmVersion = "PrevAlgorithmVersion";
        /// <summary>
        /// Key for the semicolon-split list of password auto-upgradable versions of the module
        /// being replaced.
        /// </summary>
        readonly string c_UpgradableVersionPreviousModule = "UpgradableVersionPreviousModule";
        /// <summary>
        /// Key written by ExchangeInit and read by OnExchangeFinalize; both sides use this same
        /// field, so the lookup depends on the exact string being shared.
        /// </summary>
        readonly string c_IsPreviousVersionPasswordExtentionCapable = "IsPreviousVersionPasswordExtentionCapable ";

        /// <summary>
        /// Key for the access level of the old protection settings. It is stored only when the
        /// common module exists, and OnExchangeFinalize reads it to pick the anonymous role's
        /// function right.
        /// </summary>
        readonly string c_PrevProtectionAccessLevel = "PrevProtectionAccessLevel";

        /// <summary>
        /// Appended to the comment of each role TryCreateRole creates, after any prefix the caller
        /// gives, such as the PLC name followed by " - ".
        /// </summary>
        readonly string c_AnonymousUserManageAccessRole = "Role created for the anonymous user to manage the access levels.";
        /// <summary>
        /// Set in InitAcf and used afterwards by PrepareRemove and EditPrepare, so both depend on
        /// InitAcf having run with a non-null manager.
        /// </summary>
        private IAcfManager m_AcfManager;
        /// <summary>
        /// Custom-argument key holding whether the source PLC had a UMAC mode other than Error;
        /// OnExchangeFinalize treats a null value as true.
        /// </summary>
        private const string c_IsSourcePlcSupportUmacMode = "IsSourcePlcSupportUmacMode";
        /// <summary>
        /// Negated character class: Regex.Replace with it deletes every character outside the
        /// listed ASCII letters, digits and punctuation, so "PLC 1" loses the space and becomes
        /// "PLC1".
        /// </summary>
        private readonly string m_AllowedCharForUmacRoleName = "[^0-9a-zA-Z!#$%&()*+,\\-./:;<=>?@\\[\\\\\\]^_{}~|]";
        /// <summary>
        /// Right id passed to IAccessControlCheckFacade.Check before roles are changed during an
        /// exchange.
        /// </summary>
        private const string ManageUserAndRoles = "IxsaLor.ManageUserAndRoles";
        /// <summary>
        /// Property name requested from the access-control helper for each exported edit item.
        /// </summary>
        private const string PlcAccessControlConfiguration = "PlcAccessControlConfiguration";
        /// <summary>
        /// Position number of the child element used as the PLC common module; when nothing sits at
        /// this position, the UMAC mode is reported as Error.
        /// </summary>
        private const int m_CpuCommonPositionNo = 5;
        /// <summary>
        /// Written only by IsUmacModeSupported during InitAcf and read by
        /// AddUmcServerConfigurationAdapter, so it holds the mode found at registration time.
        /// </summary>
        private Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration.UmacMode m_UmacMode;
        /// <summary>
        /// True only after InitAcf registered EditInit, so PrepareRemove unregisters the edit
        /// handler exactly when it was registered.
        /// </summary>
        private bool m_IsEditActionRegistered;

        /// <summary>
        /// Initializes a new instance of the <see cref="AcfProtectionPasswordEncryptionExchange"/> class.
        /// </summary>
        /// <param name="acfInfo">Acf meta information.</param>
        protected AcfProtectionPasswordEncryptionExchange(
            Siemens.Welrator.HwConfiguration.Basics.Meta.IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>
        /// Initializes the anti corruption feature by registering the exchange and edit actions
        /// </summary>
        /// <param name="mgr">acf manager</param>
        public override void InitAcf(IAcfManager mgr)
        {
            // A null manager leaves the instance unregistered and m_AcfManager null.
            if (mgr != null)
            {
                base.InitAcf(mgr);
                m_AcfManager = mgr;
                var baseActions = m_AcfManager.ConfigObject.BaseActions;
                if (baseActions != null)
                {
                    // ExchangeInit schedules the post-exchange steps itself on each exchange, so
                    // this single subscription covers the whole exchange path.
                    baseActions.ExchangeInit += ExchangeInit;
                    // Registered as a multicast method so several ACFs can each contribute to
                    // CheckConsistency; unregistering needs the same name, number and delegate.
                    baseActions.RegisterMulticastMethod("CheckConsistency", 5000, CheckConsistencyMain);

                    // We export the CheckConsistency method before the UmacMode check.
                    // Otherwise the device is not included in the consistency check if UMAC is disabled.
                    baseActions.RegisterMethod("IsUmacModeEnabledWithLegacyAccessControlViaAccessLevel", GenericMethodIsUmacModeEnabledWithLegacyAccessControlViaAccessLevel);
                    // These entry points are callable by name through the base actions. Each one
                    // reads the UMAC mode again at call time instead of relying on the
                    // registration-time check below.
                    baseActions.RegisterMethod("SetProtectionAccessLevelViaAnonymousUser", SetProtectionAccessLevelViaAnonymousUser);
                    baseActions.RegisterMethod("SetDeviceFunctionRightsToAnonymousUser", SetDeviceFunctionRightsToAnonymousUser);
                    baseActions.RegisterMethod("ResetRoleOfMigratedUsers", ResetRoleOfMigratedUsers);

                    // Also caches the mode into m_UmacMode as a side effect, which
                    // AddUmcServerConfigurationAdapter later depends on.
                    if (IsUmacModeSupported(m_AcfManager.ConfigObject))
                    {
                        baseActions.RegisterForEditAction(m_MyEditModes, EditInit);
                        m_IsEditActionRegistered = true;
                    }
                }
            }
        }
        /// <summary>
        /// Check if UMAC mode is selected.
        /// </summary>
        /// <param name="methodData">The method data.</param>
        private void GenericMethodIsUmacModeEnabledWithLegacyAccessControlViaAccessLevel(IMethodData methodData)
        {
            // Only these three legacy modes count. Any other mode, Error included, yields false.
            var legacyAccessModes = new List<UmacMode> { UmacMode.LegacyAccessControlViaAccessLevel, UmacMode.LegacyAccessControlViaAccessLevelIncludingToOpcUa, UmacMode.LegacyAccessControlViaAccessLevelIncludingToOpcUaAndSecoc };
            methodData.ReturnValue = legacyAccessModes.Contains(GetUmacMode(methodData.ConfigObject));
        }

        /// <summary>
        /// Callable method: gives the anonymous user a role named after the object and assigns it
        /// the function right matching the "ProtectionAccessLevel" argument. For example,
        /// "ReadAccess" maps to PlcDeviceFunctionRights.ProtectionLevelReadAccess.
        /// </summary>
        private void SetProtectionAccessLevelViaAnonymousUser(IMethodData methodData)
        {
            // Without a common module the mode is Error and nothing is changed.
            if (GetUmacMode(methodData.ConfigObject) != UmacMode.Error)
            {
                ConfigureAnonyMousUser(methodData, out var cpu, out var configurationManager, out var role);

                // The UMAC device comes from the leading partner of a redundant PLC, matching the
                // configuration manager resolved for it.
                var umacDevice = cpu.CoreObject.GetService<IUmacDevice>();

                AssignDeviceFunctionRightsToRole(
                    configurationManager,
                    umacDevice,
                    role,
                    GetProtectionAccessLevelFunctionRightId((string)methodData.Arguments["ProtectionAccessLevel"]));
            }

            // Reported as true even when the mode check skipped all work.
            methodData.ReturnValue = true;
        }

        /// <summary>
        /// Callable method: the "DeviceFunctionRights" argument is a comma-separated list of
        /// numeric PlcDeviceFunctionRights values. Each value is turned into a right id and
        /// assigned to the anonymous user's role.
        /// </summary>
        private void SetDeviceFunctionRightsToAnonymousUser(IMethodData methodData)
        {
            if (GetUmacMode(methodData.ConfigObject) != UmacMode.Error)
            {
                ConfigureAnonyMousUser(methodData, out var cpu, out var configurationManager, out var role);

                var umacDevice = cpu.CoreObject.GetService<IUmacDevice>();

                // An empty argument splits into one empty entry, and short.Parse then throws a
                // FormatException.
                var deviceTypeList = methodData.Arguments["DeviceFunctionRights"].ToString().Split(',');
                foreach (var deviceType in deviceTypeList)
                {
                    // Each entry is parsed as short and cast to the enum. ToString gives the
                    // member name, or only the digits for a number without a member; the resulting
                    // id is assigned only if an available right carries exactly that id.
                    AssignDeviceFunctionRightsToRole(configurationManager, umacDevice, role, "PlcDeviceFunctionRights." + ((PlcDeviceFunctionRights)short.Parse(deviceType)).ToString());
                }
            }

            methodData.ReturnValue = true;
        }

        /// <summary>
        /// Shared setup for the two anonymous-user methods. It resolves the leading PLC and its
        /// configuration manager, makes sure a project user named "Anonymous" exists, and returns a
        /// role attached to the anonymous user.
        /// </summary>
        private void ConfigureAnonyMousUser(IMethodData methodData, out IConfigBase cpu, out IConfigurationManager configurationManager, out ICustomRole role)
        {
            cpu = GetLeadingPlcInCaseOfRedundantPlcIsGiven(methodData.ConfigObject);
            configurationManager = cpu.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IConfigurationManager>();
            if (configurationManager != null)
            {
                var anonymousUser = GetExistingProjectUser("Anonymous", configurationManager);
                if (anonymousUser == null)
                {
                    // Activation happens only when no user with that exact name exists, so
                    // repeated calls do not activate it again.
                    configurationManager.ActivateAnonymousUser();
                }
            }
            // The role is named after the object passed in, not its leading partner, so Name
            // "PLC_1" gives "PLC_1_Role"; an absent Name gives just "_Role".
            var roleName = methodData.ConfigObject.AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), string.Empty) + "_Role";
            // An existing role of that name is reused, so repeated calls assign rights to the same
            // role.
            role = AddRoleToAnonymousUser(roleName, String.Empty, configurationManager);
        }

        /// <summary>
        /// Callable method: removes the roles of each non-anonymous project user whose password is
        /// empty, leaving users with a password untouched.
        /// </summary>
        private void ResetRoleOfMigratedUsers(IMethodData methodData)
        {
            if (GetUmacMode(methodData.ConfigObject) != UmacMode.Error)
            {
                var configurationManager = GetLeadingPlcInCaseOfRedundantPlcIsGiven(methodData.ConfigObject).HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IConfigurationManager>();
                var projectUsers = configurationManager.GetAllProjectUsers();
                foreach (var projectUser in projectUsers)
                {
                    if (!projectUser.IsAnonymousUser())
                    {
                        ResetUserRole(projectUser);
                    }
                }
            }
        }

        /// <summary>
        /// Roles are removed only when the password length is zero; users with any password keep
        /// theirs.
        /// </summary>
        private void ResetUserRole(IProjectUser user)
        {
            if ((user.Password.Length == 0) && (!user.IsAnonymousUser()))
            {
                foreach (var role in user.Roles)
                {
                    user.RemoveRole(role);
                }
            }
        }


        /// <summary>
        /// Returns Error when the CPU has no element at the common-module position; otherwise the
        /// provider built for that element decides the mode. Callers use Error to mean that UMAC
        /// mode is not available.
        /// </summary>
        private UmacMode GetUmacMode(IConfigObject cpu)
        {
            var element = NavigationUtilities.GetElementByPositionNumber(cpu, m_CpuCommonPositionNo);
            if (element == null)
            {
                return UmacMode.Error;
            }
            var hwcnUmacModeProviderFactory = cpu.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IHwcnUmacModeProviderFactory>();

            return hwcnUmacModeProviderFactory.Create(element).UmacMode;
        }

        /// <summary>
        /// For a CPU flagged as part of redundancy, returns the object linked as its leading
        /// redundant partner. Without the flag or without such a link, it returns the CPU's own
        /// config object, so all anonymous-role work for a pair lands on one PLC.
        /// </summary>
        private IConfigBase GetLeadingPlcInCaseOfRedundantPlcIsGiven(IConfigObject cpu)
        {
            var attributeValue = (Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.DeviceItemFeatures)cpu?.AttributeAccess.GetAnyAttribute<long>("DeviceItemFeatures",
                                                               new AttributeAccessCode(), 0);
            if (attributeValue.HasFlag(Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.DeviceItemFeatures.IsPartOfRedundancy))
            {
                var partner = cpu.LinkAccess.GetLinkedObject((int)DeviceItemBaseData.LeadingRedundantPartner);
                if (partner != null)
                {
                    return partner;
                }
            }
            if (cpu == null)
            {
                return null;
            }
            return cpu.ConfigObject;
        }

        /// <summary>
        /// Add role to the Anonymous project user.
        /// </summary>
        /// <param name="roleName">Name of the custom role.</param>
        /// <param name="comment">Comment code.</param>
        /// <param name="configurationManager">Config manager.</param>
        /// <returns>Role.</returns>
        private ICustomRole AddRoleToAnonymousUser(string roleName, string comment, IConfigurationManager configurationManager)
        {
            // Looked up by name first and created only if absent, so the same name always yields
            // the same role.
            var role = TryCreateRole(configurationManager, roleName, comment); ;
            // The anonymous user is found by IsAnonymousUser, not by name. If none exists, the
            // role is still created but left unassigned.
            var anonymousProjectUser = configurationManager.GetAllProjectUsers().FirstOrDefault(projectUser => projectUser.IsAnonymousUser());
            // The IsRoleAssigned check keeps the user from getting the same role twice on repeated
            // calls.
            if ((anonymousProjectUser != null) && (!anonymousProjectUser.IsRoleAssigned(role)))
            {
                anonymousProjectUser.AddRole(role);
            }

            return role;
        }

        /// <summary>
        /// Assign device function right to role.
        /// </summary>
        /// <param name="configurationManager"> UMAC configuration manager.</param>
        /// <param name="umacDevice"> UMAC device manager instance.</param>
        /// <param name="customeRole"> Role to assign.</param>
        /// <param name="devicefunctionRight"> Device function right to assign.</param>
        private void AssignDeviceFunctionRightsToRole(IConfigurationManager configurationManager, IUmacDevice umacDevice, ICustomRole customeRole, string devicefunctionRight)
        {
            // Nothing is assigned while the device's UMAC configuration is not activated.
            if (!umacDevice.IsUmacConfigurationActivated)
            {
                return;
            }

            // Finds the available right whose system id equals the requested id; SingleOrDefault
            // throws if more than one right carries that id.
            var protectionLevelFunctionRight = configurationManager.GetAvailableDeviceFunctionRightsForDevice(umacDevice).ToList()
                                                  .SingleOrDefault(functionRight => functionRight.GetService<ISystemDeviceFunctionRight>().Id == devicefunctionRight);

            if (protectionLevelFunctionRight == null)
            {
                return;
            }

            // Already assigned rights are compared by display name rather than by id, so a right
            // is added only once per role and device.
            if (customeRole.GetAssignedDeviceFunctionRights(umacDevice).ToList().SingleOrDefault(functionRight => functionRight.DisplayName == protectionLevelFunctionRight?.DisplayName) == null)
            {
                customeRole.AssignDeviceFunctionRight(umacDevice, protectionLevelFunctionRight);
            }
        }

        /// <summary>
        /// Try to create a role, if role is already present return that role.
        /// </summary>
        /// <param name="configurationManager">Config manager.</param>
        /// <param name="roleName">Name of the custom role.</param>
        /// <param name="comment">Comment code.</param>
        /// <returns>Role.</returns>
        private ICustomRole TryCreateRole(IConfigurationManager configurationManager, string roleName, string comment)
        {
            IRole role;
            // Matching uses the exact name against all roles. An existing role that is not a
            // custom role becomes null through the cast below.
            role = configurationManager.GetAllRoles().FirstOrDefault(existingRole => existingRole.Name == roleName);
            if (role != null)
            {
                return role as ICustomRole;
            }

            // The stored comment is the caller's prefix followed by
            // c_AnonymousUserManageAccessRole, for example "PLC_1 - " plus that sentence; with an
            // empty prefix it is the sentence alone.
            return configurationManager.CreateCustomRole(new CustomRoleInfo(roleName, comment + c_AnonymousUserManageAccessRole));
        }

        /// <summary>
        /// Maps a protection access level name to a right id of the form
        /// "PlcDeviceFunctionRights.&lt;member&gt;". Both capitalizations of the failsafe level map
        /// to the failsafe right, and any other text, null included, yields an empty string.
        /// </summary>
        private string GetProtectionAccessLevelFunctionRightId(string protectionLevel)
        {
            switch (protectionLevel)
            {
                case "FullAccessIncludingFailsafe":
                    return "PlcDeviceFunctionRights." + nameof(PlcDeviceFunctionRights.ProtectionLevelFailsafeAccess);
                case "FullAccessIncludingFailSafe":
                    return "PlcDeviceFunctionRights." + nameof(PlcDeviceFunctionRights.ProtectionLevelFailsafeAccess);

                case "FullAccess":
                    return "PlcDeviceFunctionRights." + nameof(PlcDeviceFunctionRights.ProtectionLevelFullAccess);
                case "ReadAccess":
                    return "PlcDeviceFunctionRights." + nameof(PlcDeviceFunctionRights.ProtectionLevelReadAccess);
                case "HmiAccess":
                    return "PlcDeviceFunctionRights." + nameof(PlcDeviceFunctionRights.ProtectionLevelHMIAccess);
            }

            return string.Empty;
        }

        /// <summary>
        /// Called before removing an ACF object.
        /// All event-subscription and -specification, which was done in 'InitAcf' has to be undone.
        /// </summary>
        public override void PrepareRemove()
        {
            // Relies on InitAcf having stored m_AcfManager; each registration made there is
            // removed here by the same name.
            base.PrepareRemove();
            var baseActions = m_AcfManager.BaseActions;
            if (baseActions != null)
            {
                baseActions.ExchangeInit -= ExchangeInit;
                baseActions.UnregisterMulticastMethod("CheckConsistency", 5000, CheckConsistencyMain);
                baseActions.UnregisterMethod("IsUmacModeEnabledWithLegacyAccessControlViaAccessLevel");
                baseActions.UnregisterMethod("SetProtectionAccessLevelViaAnonymousUser");
                baseActions.UnregisterMethod("SetDeviceFunctionRightsToAnonymousUser");
                baseActions.UnregisterMethod("ResetRoleOfMigratedUsers");

                // The edit handler is unregistered only if InitAcf registered it.
                if (m_IsEditActionRegistered)
                {
                    baseActions.UnregisterForEditAction(m_MyEditModes, EditInit);
                    m_IsEditActionRegistered = false;
                }
            }
        }

        /// <summary>
        /// Event method for handling actions before execute exchange.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="eventArgs">Parameter for ActionInitEvents Events.</param>
        private void ExchangeInit(object sender, ActionInitEventArgs eventArgs)
        {
            // Runs while the CPU still holds its old configuration, so every value the later
            // exchange steps need is copied into the action's custom arguments here.
            var data = eventArgs.ActionData;
            var dict = data.CustomArguments;
            var cpu = data.CurrentObject;
            var elementCode = new AttributeAccessCode();

            string fwVersion = cpu.AttributeAccess.GetAnyAttribute<string>("FwVersion", elementCode, string.Empty);
            var passwordDigestAlgorithmVersion = cpu.AttributeAccess.GetAnyAttribute<int>("PossiblePasswordDigestAlgorithmVersion", elementCode.GetNew(), 99); // 99 means invalid value
            // An empty attribute yields a one-element array holding an empty string, not an empty
            // array.
            var upgradableVersionPreviousModule = cpu.AttributeAccess.GetAnyAttribute<string>("PasswordAutoUpgradableVersions", new AttributeAccessCode(), string.Empty).Split(';');
            // Evaluated on the old CPU through ProtectionPasswordRole and read back in
            // OnExchangeFinalize.
            var isPreviousVersionPasswordExtentionCapable = IsPasswordExtentionCapable(data.CurrentObject);
            // Both the online and the active digest algorithm versions default to 0 when absent;
            // of the two, OnExchangeFinalize reads only the active one.
            var digestAlgorithmVersionOnline = cpu.AttributeAccess.GetAnyAttribute<int>("GetActivePasswordDigestAlgorithmVerion", elementCode.GetNew(), 0);
            var activeDigestAlgorithmVersion = cpu.AttributeAccess.GetAnyAttribute<int>("ActivePasswordDigestAlgorithmVerion", elementCode.GetNew(), 0);
            dict.Add(c_PreviousFwVersion, fwVersion);
            dict.Add(c_PreviousAlgorithmVersion, passwordDigestAlgorithmVersion);
            dict.Add(c_UpgradableVersionPreviousModule, upgradableVersionPreviousModule);
            dict.Add(c_IsPreviousVersionPasswordExtentionCapable, isPreviousVersionPasswordExtentionCapable);
            dict.Add("ActivePasswordDigestAlgorithmVerion", activeDigestAlgorithmVersion);
            dict.Add("GetActivePasswordDigestAlgorithmVerion", digestAlgorithmVersionOnline);
            // Records whether the source CPU has a UMAC mode other than Error; OnExchangeFinalize
            // syncs roles only when this was false.
            dict.Add(c_IsSourcePlcSupportUmacMode, GetUmacMode(cpu) != UmacMode.Error);

            // Protection level and put/get are stored only when the common module exists;
            // otherwise those keys are never added.
            var plcNode = NavigationUtilities.GetElementByPositionNumber(cpu, m_CpuCommonPositionNo);
            if (plcNode != null)
            {

                dict.Add(c_PrevProtectionAccessLevel, GetSelectedProtectionLevel(cpu).AccessLevel);
                dict.Add("EnablePutGetConnections", GetEnablePutGetConnectionValue(plcNode.AttributeAccess));
            }

            // Logs exchange feedback; if the action data is not IExchangeActionData, the logger is
            // built with null.
            IMessageLogger logger = new FeedbackMessageLogger(data as IExchangeActionData);
            logger.Log();

            // Exchange for step: 
            // Protection password: after transferred data from/to directory PVC (after the cpu validation)
            eventArgs.ActionManager.RegisterForStep(6100, OnExchangeFinalize);
            // We need priority ranking, which is delivered in 9000. Else linked modules become synced 
            eventArgs.ActionManager.RegisterForStep(9000, OnExchangePostCreate);
        }


        /// <summary>
        /// Defaults to false when the attribute is absent.
        /// </summary>
        private bool GetEnablePutGetConnectionValue(IAttributeAccess attributeAccess)
        {
            var value = attributeAccess.GetAnyAttribute<bool>("EnablePutGetConnections", new AttributeAccessCode(), false);
            return value;
        }

        /// <summary>
        /// A null value leaves the attribute unchanged; a non-null value must be a boxed bool, or
        /// the cast throws.
        /// </summary>
        private void SetPutGetCommunicationValue(IConfigObject cpu, object value)
        {
            if (value != null)
            {
                var plcCommonNode = NavigationUtilities.GetElementByPositionNumber(cpu, m_CpuCommonPositionNo);
                // Expects the common module to exist; OnExchangeFinalize has already returned
                // early when it does not.
                plcCommonNode.AttributeAccess.SetAnyAttribute("EnablePutGetConnections", (bool)value);
            }
        }

        /// <summary>
        /// Builds the protection object for the CPU's IHwTarget domain object through the resolved
        /// factory; ExchangeInit stores its AccessLevel.
        /// </summary>
        private IPlusPlcProtection GetSelectedProtectionLevel(IConfigBase currentObject)
        {
            IWorkingContext context = currentObject.ConfigObject.HwcnBasicsFacade.WorkingContext;

            IHwTarget hwTarget = GetHwTarget(currentObject.ConfigObject, context);
            IPlusPlcProtectionFactory plusPlcProtectionFactory = context.DlcResolver.Get<IPlusPlcProtectionFactory>();
            return plusPlcProtectionFactory.Create(hwTarget);
        }

        /// <summary>
        /// Asks the named domain-object provider for an IHwTarget for the module's core object; the
        /// as cast yields null if the result has another type.
        /// </summary>
        private IHwTarget GetHwTarget(IConfigBase module, IWorkingContext workingContext)
        {
            return workingContext.DlcResolver
                .Get<ICoreToDomainObjectSupport>("Siemens.Simatic.HwConfiguration.Basics.Services.DomainObject.HwTargetProvider")
                .TryGetDomainObject(typeof(IHwTarget), module.CoreObject) as IHwTarget;
        }

        /// <summary>
        /// Additional exchange step to calling exchange actions 
        /// </summary>
        /// <param name="stepNo">Step Number</param>
        /// <param name="data">Additional Data Interface</param>
        private void OnExchangePostCreate(int stepNo, IActionData data)
        {
            // Step 9000 resets protection passwords with CompatibilityMode.Reset, but only for
            // CPUs whose subtype check reports System1200 or System1200G2.
            var cpu = data.CurrentObject;
            var engineeringSystemState = cpu.ConfigObject.HwcnBasicsFacade.EngineeringSystemState;
            var operationMode = cpu.ConfigObject.OperationalMode;
            // Device import and the Profinet or hardware-update operational modes skip the step.
            if (engineeringSystemState.HasFlag(EngineeringSystemStates.InDeviceImport) || IsNotValidOperationMode(operationMode))
            {
                // Do nothing during device import or data exchange via directory PVC           
                return;
            }

            if (Subtype.IsSystem1200(cpu) || Subtype.IsSystem1200G2(cpu))
            {
                // The factory is created for the CPU and then asked for an exchanger for the same
                // CPU.
                var protectionPasswordExchanger = ((IProtectionPasswordFactory)new ProtectionPasswordFactory(cpu)).CreateProtectionPasswordExchanger(cpu);
                protectionPasswordExchanger.Exchange(CompatibilityMode.Reset, true);
            }
        }

        /// <summary>
        /// Additional exchange step to calling exchange actions 
        /// </summary>
        /// <param name="step">Step Number</param>
        /// <param name="actionData">Additional Data Interface</param>
        private void OnExchangeFinalize(int step, IActionData actionData)
        {
            // Step 6100 passes the saved digest information to the protection-access facade. Then,
            // for a target with UMAC mode whose source had none, it copies the old protection
            // level and put/get setting onto the new configuration.
            var cpu = actionData.CurrentObject;
            var engineeringSystemState = cpu.ConfigObject.HwcnBasicsFacade.EngineeringSystemState;
            var operationMode = cpu.ConfigObject.OperationalMode;
            if (engineeringSystemState.HasFlag(EngineeringSystemStates.InDeviceImport) ||
                IsNotValidOperationMode(operationMode) ||
                NavigationUtilities.GetElementByPositionNumber(cpu, m_CpuCommonPositionNo) == null)
            {
                // Do nothing during device import or data exchange via directory PVC or if no CommonModule is available
                return;
            }

            IHwcnProtectionAccessFacade hwcnProtectionAccessFacade = actionData.CurrentObject.HwcnBasicsFacade
                .WorkingContext.DlcResolver
                .Get<IHwcnProtectionAccessFacade>();

            // Both values are converted to strings, so a null entry becomes an empty string.
            var activeAlgorithmVersion = Convert.ToString(actionData.CustomArguments["ActivePasswordDigestAlgorithmVerion"]);
            var isPreviousExtensionCapable = Convert.ToString(actionData.CustomArguments[c_IsPreviousVersionPasswordExtentionCapable]);

            Dictionary<string, object> customArguments = new Dictionary<string, object>()
                {
                    { "ActiveDigestAlgorithmVersion", activeAlgorithmVersion },
                    { "PasswordDigestWithoutExtensionCapable", isPreviousExtensionCapable },
                };

            // Handle the extension capable algorithm version if needed
            hwcnProtectionAccessFacade.ExecuteExchangeActions(customArguments, cpu.ConfigObject.CoreObject);

            // Defaults to true when the argument holds null, and true skips the role sync below.
            bool isMigratedDevice = true;
            if (actionData.CustomArguments[c_IsSourcePlcSupportUmacMode] != null)
            {
                isMigratedDevice = (bool)actionData.CustomArguments[c_IsSourcePlcSupportUmacMode];
            }
            // Role sync needs both conditions: the target now has a UMAC mode and the source had
            // none. A source that stored false and a target with a common module therefore
            // qualify.
            if (GetUmacMode(cpu) != UmacMode.Error && isMigratedDevice == false)
            {
                // Without the ManageUserAndRoles right, neither the role nor the put/get value is
                // changed.
                if (HasSufficientRightsToManageUserAndRoles(cpu.ConfigObject))
                {
                    // A null previous level becomes an empty string, which maps to no function
                    // right, so only the role is created or reused.
                    SyncProtectionLevelWithUmacRole(actionData.CurrentObject, Convert.ToString(actionData.CustomArguments[c_PrevProtectionAccessLevel]));
                    SetPutGetCommunicationValue(actionData.CurrentObject, actionData.CustomArguments["EnablePutGetConnections"]);
                }
            }
        }

        /// <summary>
        /// Asks the access-control check facade whether the current user holds the
        /// ManageUserAndRoles right.
        /// </summary>
        private bool HasSufficientRightsToManageUserAndRoles(IConfigBase targetPlc)
        {
            return targetPlc.HwcnBasicsFacade
                .WorkingContext.DlcResolver
                .Get<IAccessControlCheckFacade>()
                .Check(ManageUserAndRoles);
        }

        /// <summary>
        /// Creates or reuses the role "Anonymous-ProtectionAccess-&lt;name&gt;" on the anonymous
        /// user, with the name stripped to allowed characters, so "PLC 1" gives
        /// "Anonymous-ProtectionAccess-PLC1"; the role comment uses the unstripped name.
        /// </summary>
        private void SyncProtectionLevelWithUmacRole(IConfigBase targetPlc, string protectionAccessLevel)
        {
            var configurationManager = targetPlc.HwcnBasicsFacade
                .WorkingContext.DlcResolver
                .Get<IConfigurationManager>();

            var umacDevice = targetPlc.CoreObject.GetService<IUmacDevice>();
            var plcName = Regex.Replace(targetPlc.CoreObject.GetName(), m_AllowedCharForUmacRoleName, "");
            var roleName = "Anonymous-ProtectionAccess-" + plcName;
            var role = AddRoleToAnonymousUser(roleName, targetPlc.CoreObject.GetName() + " - ", configurationManager);
            // The empty-id guard skips unknown levels; the id is computed again for the call
            // below.
            if (!string.IsNullOrWhiteSpace(GetProtectionAccessLevelFunctionRightId(protectionAccessLevel)))
            {
                AssignDeviceFunctionRightsToRole(
                    configurationManager,
                    umacDevice,
                    role,
                    GetProtectionAccessLevelFunctionRightId(protectionAccessLevel));
            }
        }

        /// <summary>
        /// Matches by exact, case-sensitive name and returns null when no user has that name.
        /// </summary>
        private IProjectUser GetExistingProjectUser(string userName, IConfigurationManager configurationManager)
        {
            return (configurationManager.GetAllProjectUsers().FirstOrDefault(x => x.Name == userName));
        }

        /// <summary>
        /// Multicast consistency handler: does nothing for a null object and logs one
        /// protection-password message when CheckConsistencyStatus reports Error.
        /// </summary>
        private void CheckConsistencyMain(IMethodData methodData)
        {
            var cpu = methodData.ConfigObject;
            if (cpu == null)
            {
                return;
            }

            if (CheckConsistencyStatus(cpu) == ConsistencyStatus.Error)
            {
                // The cast expects check-consistency method data from the multicast caller and
                // throws otherwise.
                ICheckConsistencyMethodData consistencyMethodData = (ICheckConsistencyMethodData)methodData;

                SetCheckConsistencyMessage(consistencyMethodData, "XddExchangeFeedbackServiceId", "CC_Msg_Protection_Password_Exchange_Upgrade", "ParameterProtectionMenu");
            }
        }

        private ConsistencyStatus CheckConsistencyStatus(IConfigObject cpuConfigObject)
        {
            // Error results only when the password digest is not extension-capable and the
            // passwords are in compatibility mode; any other combination succeeds.
            IProtectionPasswordRole protectionPasswordRole = new ProtectionPasswordRole(cpuConfigObject);
            IProtectionAccessCheckConsistencyService checkConsistencyService = cpuConfigObject.ConfigObject.HwcnBasicsFacade
                .WorkingContext.DlcResolver.Get<IProtectionAccessCheckConsistencyService>();

            if (protectionPasswordRole.IsPasswordDigestWithoutExtentionCapable() &&
                checkConsistencyService.IsPasswordsInCompatibilityMode(cpuConfigObject))
            {
                return ConsistencyStatus.Error;
            }

            return ConsistencyStatus.Succeeded;
        }

        private void SetCheckConsistencyMessage(ICheckConsistencyMethodData consistencyMethodData, string serviceId,
            string messageId, string detailInfo, params string[] parameters)
        {
            // Same position number as m_CpuCommonPositionNo. The message is attached to the common
            // module, and nothing is logged without one.
            var cpuCommonPositionNo = 5;
            var cpu = NavigationUtilities.GetElementByPositionNumber(consistencyMethodData.ConfigObject, cpuCommonPositionNo);
            if (cpu == null)
            {
                return;
            }

            // The message arguments start with the common module's EncryptedPassword1 value, empty
            // when absent, and the extra parameters follow; two parameters give three arguments.
            object[] args = { cpu.AttributeAccess.GetAnyAttribute<string>("EncryptedPassword1", new AttributeAccessCode(), "") };
            if (parameters != null)
            {
                var current = args.Length;
                // Grows the array in place, then copies the parameters in after the first slot.
                Array.Resize(ref args, current + parameters.Length);
                parameters.CopyTo(args, current);
            }

            // The location navigator points the message at the Device and ProtectionLevel location
            // of the common module.
            consistencyMethodData.Log(cpu.ConfigObject, serviceId, messageId, new MessageCellParameters(GeneralUtilities.GetLocationNavigator(cpu, "Device", "ProtectionLevel", "ProtectionLevel", null), String.Empty, false, args), detailInfo);
        }

        /// <summary>
        /// Returns the ProtectionPasswordRole check for the given object; ExchangeInit stores the
        /// result for OnExchangeFinalize.
        /// </summary>
        private bool IsPasswordExtentionCapable(IConfigObject currentObject)
        {
            return ((IProtectionPasswordRole)new ProtectionPasswordRole(currentObject)).IsPasswordDigestWithoutExtentionCapable();
        }

        /// <summary>
        /// The Profinet and Hardwareupdate flags each make the mode invalid for the exchange steps;
        /// any other combination counts as valid.
        /// </summary>
        private bool IsNotValidOperationMode(OperationalModes operationMode)
        {
            if (operationMode.HasFlag(OperationalModes.Profinet) || operationMode.HasFlag(OperationalModes.Hardwareupdate))
                return true;

            return false;
        }

        /// <summary>
        /// Returns the firmware version stored by ExchangeInit, or "V0.0" when the key is missing
        /// or its value is an empty string; the loop stops at the first matching key.
        /// </summary>
        private string GetPrevFwVersion(IActionData actionData)
        {
            string prevFwVersion = "V0.0";

            NameObjectCollection customArguments = actionData.CustomArguments;
            var allCustomArgsKey = customArguments.AllKeys;
            foreach (var key in allCustomArgsKey)
            {
                if (key.Equals(c_PreviousFwVersion))
                {
                    if (!(customArguments[key]).Equals(string.Empty))
                    {
                        prevFwVersion = (string)customArguments[key];
                    }

                    break;
                }
            }

            return prevFwVersion;
        }
        /// <summary>
        /// Event method for handling actions before edit engineering design and settings data exchange.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="eventArgs">Parameter for ActionInitEvents Events.</param>
        private void EditInit(object sender, ActionInitEventArgs eventArgs)
        {
            // Runs only when InitAcf found a UMAC mode, because the edit handler is registered
            // only then.
            eventArgs.ActionManager.RegisterForStep(1000, EditPrepare);
        }

        /// <summary>
        /// Additional edit step to calling edit actions.
        /// </summary>
        /// <param name="stepNo">Step Number.</param>
        /// <param name="data">Additional data interface.</param>
        private void EditPrepare(int stepNo, IActionData data)
        {
            // Non-prioritized edit data is ignored, since the adapters are added through
            // IActionDataPrioEditItem.
            if (!(data is IPrioEditActionData editActionData))
            {
                return;
            }

            // The resolver comes from the ACF's own config object, not from data.CurrentObject.
            var dlcResolver = GeneralUtilities.GetWorkingContext(m_AcfManager.ConfigObject.CoreObject).DlcResolver;
            switch (editActionData.EditMode)
            {
                case "AllReadableEomAttributes":
                case "SelectedReadableEomAttributes":
                    // Access-control adapters are added for both modes; UMC server adapters also
                    // depend on the cached UMAC mode.
                    AddPlcAccessControlConfigurationAdapter(data.CurrentObject, dlcResolver, editActionData);
                    AddUmcServerConfigurationAdapter(data.CurrentObject, dlcResolver, editActionData);
                    break;
                //no need to handle default case                
            }
        }

        private void AddUmcServerConfigurationAdapter(IConfigBase cpu, IResolver dlcResolver, IEditActionData editActionData)
        {
            // Relies on enum ordering: only modes declared after LegacyAccessControlViaAccessLevel
            // get UMC server adapters, judged by the value IsUmacModeSupported cached.
            if (m_UmacMode > UmacMode.LegacyAccessControlViaAccessLevel)
            {
                // Only items in the export role receive adapters.
                var items = editActionData.GetItems(cpu, ActionObjectRoles.Export);
                IUmcServerConfigurationHelperFactory umcServerConfigurationHelperFactory =
                                dlcResolver.Get<IUmcServerConfigurationHelperFactory>();
                var plcCommonModule = NavigationUtilities.GetElementByPositionNumber(cpu, m_CpuCommonPositionNo);
                IUmcServerPropertyAdapterProvider umcServerPropertyAdapterProvider = umcServerConfigurationHelperFactory.Create(plcCommonModule);
                foreach (var item in items)
                {
                    // Each export item must be an IActionDataPrioEditItem, or the cast throws;
                    // TryAddPropertyAdapter gets the same default priority number as the adapter
                    // request.
                    var actioditem = (IActionDataPrioEditItem)item;
                    actioditem.TryAddPropertyAdapter(
                            umcServerPropertyAdapterProvider.GetPropertyAdapter(
                                "UmcServerAddress", AttributeRelatedConstants.s_DefaultPrioNumber),
                                AttributeRelatedConstants.s_DefaultPrioNumber);
                    actioditem.TryAddPropertyAdapter(
                        umcServerPropertyAdapterProvider.GetPropertyAdapter(
                            "UmcServerId", AttributeRelatedConstants.s_DefaultPrioNumber),
                            AttributeRelatedConstants.s_DefaultPrioNumber);
                    actioditem.TryAddPropertyAdapter(
                        umcServerPropertyAdapterProvider.GetPropertyAdapter(
                            "UmcTrustedCertificateIds", AttributeRelatedConstants.s_DefaultPrioNumber),
                            AttributeRelatedConstants.s_DefaultPrioNumber);
                }
            }

        }
        /// <summary>
        /// Adds the PlcAccessControlConfiguration adapter from the common-module helper to every
        /// export item, whatever the UMAC mode.
        /// </summary>
        private void AddPlcAccessControlConfigurationAdapter(IConfigBase cpu, IResolver dlcResolver, IEditActionData editActionData)
        {
            var items = editActionData.GetItems(cpu, ActionObjectRoles.Export);

            VelvoTroAccessControlConfigurationHelperFactory plcAccessControlConfigurationHelperFactory = dlcResolver.Get<VelvoTroAccessControlConfigurationHelperFactory>();
            var plcCommonModule = NavigationUtilities.GetElementByPositionNumber(cpu, m_CpuCommonPositionNo);
            VelvoTroAccessControlConfigurationHelper plcAccessControlConfigurationHelper = plcAccessControlConfigurationHelperFactory.Create(plcCommonModule);

            foreach (var item in items)
            {
                ((IActionDataPrioEditItem)item).TryAddPropertyAdapter(
                    plcAccessControlConfigurationHelper.GetPropertyAdapter(AcfProtectionPasswordEncryptionExchange.PlcAccessControlConfiguration, AttributeRelatedConstants.s_DefaultPrioNumber),
                    AttributeRelatedConstants.s_DefaultPrioNumber);
            }
        }


        /// <summary>
        /// Checks Umac mode is supported by plc or not.
        /// </summary>
        /// <param name="plc">Cpu, PLCsim for plcType, PCUnit, PNunit etc.</param>
        /// <returns>True/False.</returns>
        private bool IsUmacModeSupported(IConfigBase plc)
        {
            var hwcnUmacModeProviderFactory = plc.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IHwcnUmacModeProviderFactory>();
            // A missing common module means no support; otherwise the resolved mode is stored in
            // m_UmacMode before being compared with Error.
            var plcCommon = NavigationUtilities.GetElementByPositionNumber(plc, m_CpuCommonPositionNo);
            if (plcCommon == null)
            {
                return false;
            }
            m_UmacMode = hwcnUmacModeProviderFactory.Create(plcCommon).UmacMode;
            return m_UmacMode != UmacMode.Error;
        }
    }
}
