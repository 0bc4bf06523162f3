/*
 * Sets the protection level of a newly created classic CPU and answers two named method calls
 * about its protection. OnCreateInit registers OnCreateFinalize for step 9000 of the create action
 * only when the CPU itself is being created and the engineering system is not generating objects,
 * checking or batch importing; the finalize step then writes a fixed level. DoMethod dispatches on
 * the method name either to validate a password against the retained policy or to write a security
 * log entry about a protection level change. Both helpers are resolved from the CPU's DLC
 * resolver.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Services.SecurityLogging;
using Siemens.Welrator.HwConfiguration.Basics.Services.SecurityLogging.Enum;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid.SecurityLogging;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator;
using System;
using System.Security;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword
{
    internal class ClassicPlcDefaultProtectionLevelService : ConfigServiceBase<ClassicPlcDefaultProtectionLevelService>
    {
        /// <summary>
        /// Level that OnCreateFinalize writes into ProtectionLevel for each CPU that passed the
        /// creation filter.
        /// </summary>
        private const int c_ReadWriteProtectionLevel = 3;

        public override void OnCreateInit(IConfigObject cpu, string tag, IActionManager createManager, ICreateActionData createData)
        {
            if (cpu == null || createManager == null || createData == null || IsUnsupportedEngineeringSystem(cpu))
            {
                return;
            }
            // createData must implement IItemizedActionData. The roles are read for the CPU's own
            // config object, so the finalize step is not registered when the CPU only takes part
            // in another object's creation.
            var actionRole = (createData as IItemizedActionData).GetRoles(cpu.ConfigObject);
            if (actionRole.HasFlag(ActionObjectRoles.Creation))
            {
                createManager.RegisterForStep(9000, OnCreateFinalize);
            }
        }

        public override void DoMethod(IConfigObject cpu, string tag, IMethodData methodData, int stepNumber)
        {
            if (methodData == null || cpu == null)
            {
                return;
            }
            var resolver = cpu.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcResolver;
            switch (methodData.Name)
            {
                // The return value starts empty, so callers read an empty string as a password
                // that passes the policy and otherwise receive the error description.
                case "ValidateClassicPasswordPolicy":
                    methodData.ReturnValue = string.Empty;
                    if (methodData.Name != "ValidateClassicPasswordPolicy")
                    {
                        return;
                    }
                    var policyValidator = resolver.Get<IPasswordPolicyValidatorFactory>().Create(PasswordPolicyType.Retained);
                    // The plain text argument is converted to a SecureString, which the using
                    // block disposes once validation ends.
                    using (SecureString password = SecUtilities.StringToSecureString(methodData.Arguments["Password"] as string))
                    {
                        IErrorInfo errorInfo = policyValidator.ValidatePolicies(password);
                        if (errorInfo.ErrorState == ErrorState.Error)
                        {
                            methodData.ReturnValue = errorInfo.ErrorDescription;
                        }
                    }
                    break;
                case "LogClassicProtectionAccessChange":
                    // The argument must hold a boxed ulong, because an unboxing cast to any other
                    // type throws InvalidCastException; the value is narrowed to uint for the log
                    // call.
                    ulong previousProtectionLevel = (ulong)methodData.Arguments["PreviousProtectionLevel"];
                    var action = methodData.Arguments["Action"] as string;

                    // Reads the level now on the CPU and defaults to 0 when the attribute is
                    // missing, so the log receives the previous and current levels as a pair.
                    var protectionLevel = cpu.AttributeAccess.GetAnyAttribute("ProtectionLevel", new AttributeAccessCode(), (uint)0);
                    ISecurityMessageWriter protectionLogging = resolver.Get<ISecurityMessageWriter>("Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid.SecurityLogging.ClassicProtectionSecurityMessageWriter");
                    // Without a registered writer the call ends silently and nothing is logged.
                    if (protectionLogging == null)
                    {
                        return;
                    }
                    protectionLogging.Log(action, EventType.Info, cpu, (uint)previousProtectionLevel, protectionLevel);
                    break;
            }
        }

        /// <summary>
        /// Any one of the four engineering states is enough to skip the finalize registration, so
        /// objects made by generation, checks or batch import never get the default level from this
        /// service.
        /// </summary>
        private bool IsUnsupportedEngineeringSystem(IConfigObject cpu)
        {
            var engState = cpu.ConfigObject.HwcnBasicsFacade.EngineeringSystemState;
            return engState.HasFlag(EngineeringSystemStates.ObjectGeneration)
                || engState.HasFlag(EngineeringSystemStates.DriveOffnessCheck)
                || engState.HasFlag(EngineeringSystemStates.OperabilityCheck)
                || engState.HasFlag(EngineeringSystemStates.BatchImport);
        }

        private void OnCreateFinalize(int stepNo, IActionData data)
        {
            var currentObject = data.CurrentObject;
            var access = new AttributeAccessCode();
            // The read only probes whether the object has a ProtectionLevel attribute. The value
            // is discarded, and the level is written only when the access code reports success.
            currentObject.AttributeAccess.GetAnyAttribute<uint>("ProtectionLevel", access, 0u);
            if (access.IsOkay)
            {
                currentObject.AttributeAccess.SetAnyAttribute<uint>("ProtectionLevel", c_ReadWriteProtectionLevel);
            }
        }
    }
}
