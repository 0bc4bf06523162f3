using System.Text;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AccountLockingAtRuntimeOpenness.Resource
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AccountLockingAtRuntimeResource
    {

        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AccountLockingAtRuntimeResource()
        {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("Siemens.Simatic.HwConfiguration.XddBusinessLogic.Acf.AccountLockingAtRuntimeOpenness.Resource.AccountLockingAtRuntimeResource", typeof(AccountLockingAtRuntimeResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string DowngradeFwVersionMsg_AccountLockingAtRuntimeUnsupported
        {
            get
            {
                return ResourceManager.GetString("DowngradeFwVersionMsg_AccountLockingAtRuntimeUnsupported", resourceCulture);
            }
        }

        internal static string Msg_MsgOpnsAccountLockingAtRuntimeNotEnabled
        {
            get
            {
                return ResourceManager.GetString("Msg_MsgOpnsAccountLockingAtRuntimeNotEnabled", resourceCulture);
            }
        }

        internal static string Msg_MsgOpnsAccountLockingAtRuntimeNotSupported
        {
            get
            {
                return ResourceManager.GetString("Msg_MsgOpnsAccountLockingAtRuntimeNotSupported", resourceCulture);
            }
        }

        internal static string Msg_MsgOpnsALARTValidationMessageForAccountLockedForDuration
        {
            get
            {
                return ResourceManager.GetString("Msg_MsgOpnsALARTValidationMessageForAccountLockedForDuration", resourceCulture);
            }
        }

        internal static string Msg_MsgOpnsALARTValidationMessageForNoOfFailedLoginAttemps
        {
            get
            {
                return ResourceManager.GetString("Msg_MsgOpnsALARTValidationMessageForNoOfFailedLoginAttemps", resourceCulture);
            }
        }

        internal static string Msg_MsgOpnsALARTValidationMessageForTimeBetweenFailedLoginAttempts
        {
            get
            {
                return ResourceManager.GetString("Msg_MsgOpnsALARTValidationMessageForTimeBetweenFailedLoginAttempts", resourceCulture);
            }
        }

        internal static string Msg_MsgOpnsLocalUserConfigurationNotEnabled
        {
            get
            {
                return ResourceManager.GetString("Msg_MsgOpnsLocalUserConfigurationNotEnabled", resourceCulture);
            }
        }

        internal static string UpgradeFwVersionMsg_AccountLockingAtRuntimeSupported
        {
            get
            {
                return ResourceManager.GetString("UpgradeFwVersionMsg_AccountLockingAtRuntimeSupported", resourceCulture);
            }
        }
    }
}
