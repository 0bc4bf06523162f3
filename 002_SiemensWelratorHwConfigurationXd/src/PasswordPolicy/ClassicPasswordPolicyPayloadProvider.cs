/*
 * Supplies the classic PLC password policy settings page and a settings service for that policy.
 * After Attach stores the working context and obtains the classic policy role,
 * CreatePropertyViewPagePayload pairs an embedded resource stream with a container of five
 * adapters that all read and write that one role. ClassicPlcSecuritySettingsPasswordPolicyService
 * exposes the same role values through get and set methods. It checks the minimum length setter
 * with ClassicSecuritySettingPasswordPolicyValidator and throws ConfigOpennessUserException with a
 * message id from SecuritySettingConstants when a value is refused. HwcnEmbeddedResourceFile loads
 * a manifest resource named after a type.
 */
using System;
using System.IO;
using System.Reflection;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Umac.UI.ClientAPI.Configuration.SettingsEditor.PasswordPolicies;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator.ClassicPlcValidator;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Security;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PasswordPolicy
{
    /// <summary>
    /// Attach must run before CreatePropertyViewPagePayload, because the adapters are built from
    /// the stored context and role, and both fields are null until then.
    /// </summary>
    internal class ClassicPasswordPolicyPayloadProvider : IPasswordPoliciesSettingsEditorPageExtender, IAttachable
    {
        /// <summary>
        /// Fixed at construction to the classic settings file, so every page built here uses the
        /// same embedded resource.
        /// </summary>
        private readonly IHwcnEmbeddedResourceFile m_HwcnEmbeddedResourceFile;

        private IWorkingContext m_WorkingContext;
        /// <summary>
        /// Shared by every adapter the page creates, so a value written through one adapter is what
        /// the other adapters' checks read.
        /// </summary>
        private IClassicPlcPasswordPolicyRole m_ClassPlcPasswordPolicyRole;
        private const int PagePosition = 2;

        internal ClassicPasswordPolicyPayloadProvider()
        {
            m_HwcnEmbeddedResourceFile = new ClassicPasswordPolicySettingFile();
        }

        bool IAttachable.Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            // The as cast leaves the field null if the factory returns a role that does not
            // implement IClassicPlcPasswordPolicyRole.
            m_ClassPlcPasswordPolicyRole = new PasswordPolicyFactory(m_WorkingContext)
                .CreatePasswordPolicyRole(PasswordPolicyType.Classic) as IClassicPlcPasswordPolicyRole;

            // Always reports success; the role is not checked here.
            return true;
        }

        void IAttachable.PostAttach(){}

        int IPasswordPoliciesSettingsEditorPageExtender.PagePosition => PagePosition;

        PropertyViewPagePayload IPasswordPoliciesSettingsEditorPageExtender.CreatePropertyViewPagePayload()
        {
            // Each call opens a new resource stream and builds a new set of adapters over the same
            // role; the stream is null if no resource matches the type name.
            return new PropertyViewPagePayload(m_HwcnEmbeddedResourceFile.CreateResourceStream(), CreatePropertyContainer());
        }

        /// <summary>
        /// The enable adapter is passed as the dependency of the other four. Their Enable reads its
        /// PropertyValue as a bool, and they refresh their enable state when it raises
        /// PropertyChanged.
        /// </summary>
        private IPropertyContainer CreatePropertyContainer()
        {
            var IsClassicPlcPasswordPolicyEnableAdapter = new IncludesClassicPasswordPolicyPropertyAdapter("IsClassicPlcPasswordPolicyEnable", m_WorkingContext, m_ClassPlcPasswordPolicyRole);
            var IsCaseChangeAdapter = new IncludesCaseCheckPropertyAdapter("ClassicPlcCapitalSmallCaseEnable", IsClassicPlcPasswordPolicyEnableAdapter, m_WorkingContext, m_ClassPlcPasswordPolicyRole);
            var MinimumNumericCharacterLengthAdapter = new MinimumDigitsPasswordPropertyAdapter("ClassicPlcPasswordMinimumNumeric", IsClassicPlcPasswordPolicyEnableAdapter, m_WorkingContext, m_ClassPlcPasswordPolicyRole);
            var MinimumLengthAdapter = new MinimumLengthPropertyAdapter("ClassicPlcPasswordMinimumLength", IsClassicPlcPasswordPolicyEnableAdapter, m_WorkingContext, m_ClassPlcPasswordPolicyRole);
            var MinimumSpecialCharacterLengthAdapter = new MinimumSpecialCharactersPropertyAdapter("ClassicPlcPasswordMinimumSpecialChar", IsClassicPlcPasswordPolicyEnableAdapter, m_WorkingContext, m_ClassPlcPasswordPolicyRole);
            // PasswordContainer keys adapters by PropertyName, so the five names must differ or
            // its constructor throws.
            return new PasswordContainer(MinimumNumericCharacterLengthAdapter, IsClassicPlcPasswordPolicyEnableAdapter, MinimumLengthAdapter, IsCaseChangeAdapter, MinimumSpecialCharacterLengthAdapter);
        }
    }

    internal class ClassicPasswordPolicySettingFile : HwcnEmbeddedResourceFile
    {
        /// <summary>
        /// Passes its own type, so the page resource must be embedded under the name
        /// Siemens.Welrator.HwConfiguration.XddBusinessLogic.PasswordPolicy.ClassicPasswordPolicySettingFile.
        /// </summary>
        public ClassicPasswordPolicySettingFile() : base(typeof(ClassicPasswordPolicySettingFile)) { }
    }

    /// <summary>
    /// Reads and writes the classic policy role directly. The validator must be built over the same
    /// role instance so its checks see the values this service writes, which
    /// SecuritySettingsPasswordPolicyServiceFactory ensures.
    /// </summary>
    internal class ClassicPlcSecuritySettingsPasswordPolicyService : ISecuritySettingsPasswordPolicyService,
        ISecuritySettingsPasswordPolicyGetService
    {
        private IClassicPlcPasswordPolicyRole m_ClassicPlcPasswordPolicyRole;
        private ClassicSecuritySettingPasswordPolicyValidator m_ClassicSecuritySettingPasswordPolicyValidator;
        internal ClassicPlcSecuritySettingsPasswordPolicyService(IClassicPlcPasswordPolicyRole classicPlcPasswordPolicyRole , 
            ClassicSecuritySettingPasswordPolicyValidator classicSecuritySettingPasswordPolicyValidator)
        {
            m_ClassicPlcPasswordPolicyRole = classicPlcPasswordPolicyRole;
            m_ClassicSecuritySettingPasswordPolicyValidator = classicSecuritySettingPasswordPolicyValidator;
        }
        /// <summary>
        /// The getters return the role's current values with no checks and no dependence on whether
        /// the policy is enabled.
        /// </summary>
        ushort ISecuritySettingsPasswordPolicyGetService.GetMinimumLength()
        {
            return m_ClassicPlcPasswordPolicyRole.MinimumLength;
        }

        ushort ISecuritySettingsPasswordPolicyGetService.GetMinimumNumericCharacterLength()
        {
            return m_ClassicPlcPasswordPolicyRole.MinimumNumericCharacterLength;
        }

        ushort ISecuritySettingsPasswordPolicyGetService.GetMinimumSpecialCharacterLength()
        {
            return m_ClassicPlcPasswordPolicyRole.MinimumSpecialCharacterLength;
        }

        bool ISecuritySettingsPasswordPolicyGetService.IsCapitalSmallCaseEnable()
        {
            return m_ClassicPlcPasswordPolicyRole.IsCapitalSmallCaseEnabled;
        }

        bool ISecuritySettingsPasswordPolicyGetService.IsPasswordPolicyEnable()
        {
            return m_ClassicPlcPasswordPolicyRole.IsPasswordPolicyEnabled;
        }

        /// <summary>
        /// Applied without checking the other minimums and whether or not the policy is enabled.
        /// </summary>
        void ISecuritySettingsPasswordPolicyService.SetCapitalSmallCaseEnable(bool isEnable)
        {
            m_ClassicPlcPasswordPolicyRole.IsCapitalSmallCaseEnabled = isEnable;
        }

        void ISecuritySettingsPasswordPolicyService.SetMinimumLength(ushort length)
        {
            // Accepted only while the policy is enabled and the length lies between the required
            // character total and MaxLength. Otherwise the role is left unchanged and the
            // exception below is thrown, so callers must enable the policy first.
            if (m_ClassicPlcPasswordPolicyRole.IsPasswordPolicyEnabled &&
                m_ClassicSecuritySettingPasswordPolicyValidator.ValidateMinimumLengthRule(length))
            {
                m_ClassicPlcPasswordPolicyRole.MinimumLength = length;
                return;

            }
            throw new ConfigOpennessUserException(SecuritySettingConstants.PolicyFeedbackId, SecuritySettingConstants.MinimumLengthConfigurationError);
        }

        void ISecuritySettingsPasswordPolicyService.SetMinimumNumericCharacterLength(ushort length)
        {
            if (m_ClassicPlcPasswordPolicyRole.IsPasswordPolicyEnabled &&
                !m_ClassicSecuritySettingPasswordPolicyValidator.ValidateMinimumNumericCharacterLengthRule(length))
            {
                m_ClassicPlcPasswordPolicyRole.MinimumNumericCharacterLength = length;
                return;
            }
            throw new ConfigOpennessUserException(SecuritySettingConstants.PolicyFeedbackId, SecuritySettingConstants.MinimumDigitLengthError);
        }

        void ISecuritySettingsPasswordPolicyService.SetMinimumSpecialCharacterLength(ushort length)
        {
            if (m_ClassicPlcPasswordPolicyRole.IsPasswordPolicyEnabled &&
                !m_ClassicSecuritySettingPasswordPolicyValidator.ValidateMinimumSpecialCharacterLengthRule(length))
            {
                m_ClassicPlcPasswordPolicyRole.MinimumSpecialCharacterLength = length;
                return;
            }
            throw new ConfigOpennessUserException(SecuritySettingConstants.PolicyFeedbackId, SecuritySettingConstants.MinimumSpecialCharLengthError);
        }

        /// <summary>
        /// Not validated; while the policy is off, all three numeric setters fall through to their
        /// throw statements.
        /// </summary>
        void ISecuritySettingsPasswordPolicyService.SetPasswordPolicyEnable(bool isPasswordPolicyEnabled)
        {
            m_ClassicPlcPasswordPolicyRole.IsPasswordPolicyEnabled = isPasswordPolicyEnabled;
        }
    }

    /// <summary>
    /// Feedback id and message ids carried by the exceptions the service throws.
    /// </summary>
    internal class SecuritySettingConstants
    {
        internal const string MinimumLengthConfigurationError = "OPN_MinimumLengthConfigurationError";
        internal const string MinimumDigitLengthError = "OPN_MinimumDigitLengthError";
        internal const string MinimumSpecialCharLengthError = "OPN_MinimumSpecialCharLengthError";
        internal const string PolicyFeedbackId = "SecuritySettingPasswordPolicyFeedback";
    }

    /// <summary>
    /// Checks proposed minimums against the role's current values, counting the case requirement
    /// through CapitalSmallCaseActive.
    /// </summary>
    internal class ClassicSecuritySettingPasswordPolicyValidator
    {
        private IClassicPlcPasswordPolicyRole m_ClassicPlcPasswordPolicyRole;
        private const int NoOfCapitalAndSmallLetters = 2;
        private const int NoCharacters = 0;
        internal ClassicSecuritySettingPasswordPolicyValidator(IClassicPlcPasswordPolicyRole classicPlcPasswordPolicyRole)
        {
            m_ClassicPlcPasswordPolicyRole = classicPlcPasswordPolicyRole;
        }

        /// <summary>
        /// Adds two characters to the required total when the case check is on, and zero when it is
        /// off.
        /// </summary>
        internal int CapitalSmallCaseActive => m_ClassicPlcPasswordPolicyRole.IsCapitalSmallCaseEnabled
            ? NoOfCapitalAndSmallLetters
            : NoCharacters;

        /// <summary>
        /// Example: 2 digits, 1 special character and case check on give 5. If MaxLength is 16,
        /// length 8 passes, 4 fails the lower bound and 20 fails the upper one.
        /// </summary>
        internal bool ValidateMinimumLengthRule(ushort length)
        {
            return m_ClassicPlcPasswordPolicyRole.MinimumNumericCharacterLength + 
                   m_ClassicPlcPasswordPolicyRole.MinimumSpecialCharacterLength +
                   CapitalSmallCaseActive <= Convert.ToUInt16(length) &&
                   !(m_ClassicPlcPasswordPolicyRole.MaxLength < Convert.ToUInt16(length));
        }

        /// <summary>
        /// Returns true when the proposed digit count, the case allowance and the special-character
        /// minimum together reach MinimumLength. With MinimumLength 8, case on and 1 special
        /// character, 5 gives 8 and returns true, while 4 gives 7 and returns false.
        /// </summary>
        internal bool ValidateMinimumNumericCharacterLengthRule(ushort length)
        {
            return Convert.ToUInt16(length) + 
                   CapitalSmallCaseActive + 
                   m_ClassicPlcPasswordPolicyRole.MinimumSpecialCharacterLength >= m_ClassicPlcPasswordPolicyRole.MinimumLength;
        }

        /// <summary>
        /// Same sum-and-compare test for a proposed special-character count, with the proposed
        /// value converted to int.
        /// </summary>
        internal bool ValidateMinimumSpecialCharacterLengthRule(ushort length)
        {
            return Convert.ToInt32(length) + 
                   m_ClassicPlcPasswordPolicyRole.MinimumNumericCharacterLength +
                   CapitalSmallCaseActive >= m_ClassicPlcPasswordPolicyRole.MinimumLength;
        }

        internal bool GetIsCaseCheckEnabled(bool isEnabled)
        {
            int capitalAndSmallCaseSetting = isEnabled
                ? NoOfCapitalAndSmallLetters
                : NoCharacters;

            int passwordSetSmallLength = capitalAndSmallCaseSetting +
                                         m_ClassicPlcPasswordPolicyRole.MinimumSpecialCharacterLength +
                                         m_ClassicPlcPasswordPolicyRole.MinimumNumericCharacterLength;

            return passwordSetSmallLength >= m_ClassicPlcPasswordPolicyRole.MinimumLength;
        }
    }

    /// <summary>
    /// Loads the manifest resource named by the type's full name from the assembly that contains
    /// this class, which need not be the type's own assembly.
    /// </summary>
    internal class HwcnEmbeddedResourceFile : IHwcnEmbeddedResourceFile
    {
        private readonly Type m_ResourceType;

        public HwcnEmbeddedResourceFile(Type resourceType)
        {
            m_ResourceType = resourceType;
        }

        public Stream CreateResourceStream()
        {
            // GetManifestResourceStream returns null when no resource has that name, and a new
            // stream is opened on each call.
            return Assembly.GetExecutingAssembly().GetManifestResourceStream(m_ResourceType.FullName);
        }
    }
}
