/*
 * Wraps each password-protection operation on a module as a named generic method call. Each method
 * creates method data from the module's facade and sets the operation name, plus an argument where
 * needed. It then dispatches the call through the module's BaseActions and casts ReturnValue to
 * the result type. A null module or a null ReturnValue gives false for flag and success results
 * and null for string results. The class keeps no state, so calls are independent of one another.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.CpuPasswordProtection
{
    class CpuPasswordProtectionManager : ICpuPasswordProtectionManager
    {
        /// <summary>
        /// Reads the enable flag for the password protection.
        /// </summary>
        public bool ReadPasswordProtectionEnabled(IConfigBase module)
        {
            // A null module returns before any call is made, so the result is the same as a
            // disabled flag.
            if (module == null)
            {
                return false;
            }

            IMethodData methodData = module.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "ReadPasswordProtectionEnabled";
            module.BaseActions.CallMethod(methodData);
            // A call that sets no return value is reported as disabled.
            if (methodData.ReturnValue == null)
            {
                return false;
            }

            // A ReturnValue that is not a bool throws InvalidCastException here.
            return ((bool)methodData.ReturnValue);
        }

        /// <summary>
        /// Sets a new specified enable flag for the password protection.
        /// </summary>
        public bool SetPasswordProtectionEnabled(IConfigBase module, Boolean value)
        {
            if (module == null)
            {
                return false;
            }

            IMethodData methodData = module.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "SetPasswordProtectionEnabled";
            // The argument key "value" must match the parameter name the module's method expects.
            methodData.Arguments.Add("value", value);

            module.BaseActions.CallMethod(methodData);
            if (methodData.ReturnValue == null)
            {
                return false;
            }

            // A false result can mean a null module, a missing return value or false from the
            // callee, and these three cases cannot be told apart.
            return ((bool)methodData.ReturnValue);
        }

        /// <summary>
        /// Reads the protection password.
        /// </summary>
        public string ReadProtectionPassword(IConfigBase module)
        {
            if (module == null)
            {
                // Null here covers both the missing module and the case where no password is
                // returned.
                return null;
            }

            IMethodData methodData = module.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "ReadProtectionPassword";
            module.BaseActions.CallMethod(methodData);
            if (methodData.ReturnValue == null)
            {
                return null;
            }

            // The cast throws if the callee returns something other than a string.
            return ((string)methodData.ReturnValue);
        }

        /// <summary>
        /// Renews the protection password.
        /// </summary>
        public bool RenewProtectionPassword(IConfigBase module)
        {
            if(module == null)
            {
                return false;
            }

            IMethodData methodData = module.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "RenewProtectionPassword";
            // No arguments are passed, so the renewal is left entirely to the module's method.
            module.BaseActions.CallMethod(methodData);
            if (methodData.ReturnValue == null)
            {
                return false;
            }

            return ((bool)methodData.ReturnValue);
        }

        /// <summary>
        /// Sets the protection password.
        /// </summary>
        public bool SetProtectionPassword(IConfigBase module, String newPassword)
        {
            if (module == null)
            {
                return false;
            }

            IMethodData methodData = module.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "SetProtectionPassword";
            // The argument key "NewPassword" must match the callee's parameter name, and the value
            // is forwarded unchanged, null included.
            methodData.Arguments.Add("NewPassword", newPassword);

            module.BaseActions.CallMethod(methodData);
            if (methodData.ReturnValue == null)
            {
                return false;
            }

            return ((bool)methodData.ReturnValue);
        }

        /// <summary>
        /// Read the password protection key
        /// </summary>
        public string ReadProtectionPasswordKey(IConfigBase module)
        {
            if (module == null)
            {
                return null;
            }

            IMethodData methodData = module.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "ReadProtectionPasswordKey";
            module.BaseActions.CallMethod(methodData);
            if (methodData.ReturnValue == null)
            {
                return null;
            }

            // As with the password read, a non-string ReturnValue makes this cast throw.
            return ((string)methodData.ReturnValue);
        }
    }
}
