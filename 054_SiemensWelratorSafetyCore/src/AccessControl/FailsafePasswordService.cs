using Siemens.Welrator.Safety.Interface.Security;
using System.CodeDom.Compiler;
using System;
using System.ComponentModel;
using System.Diagnostics;
namespace Siemens.Welrator.Safety.Core.AccessControl
{
    using System.Globalization;
    using System.Resources;
    using System.Security;
    using Siemens.Automation.CommonServices.AccessControl;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Security;
    using Siemens.Welrator.Safety.Interface.Utilities;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
    internal class FailsafePasswordService : IFailsafePassword
    {
        private readonly IFailsafeAccessControl m_FailsafeAccessControl;
        private readonly IPasswordTypeFactory m_PasswordTypeFactory;
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal FailsafePasswordService(IFailsafeAccessControl failsafeAccessControl, IPasswordTypeFactory passwordTypeFactory)
        {
            m_PasswordTypeFactory = passwordTypeFactory;
            m_FailsafeAccessControl = failsafeAccessControl;
        }

        internal FailsafePasswordService()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Siemens.Welrator.Safety.Core.AccessControl.AccessControl.FailsafePasswordService", typeof(FailsafePasswordService).Assembly);
                }

                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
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

        internal static string MsgChangePassword
        {
            get
            {
                return ResourceManager.GetString("MsgChangePassword", resourceCulture);
            }
        }

        internal static string MsgDefinePassword
        {
            get
            {
                return ResourceManager.GetString("MsgDefinePassword", resourceCulture);
            }
        }

        internal static string MsgRevokePassword
        {
            get
            {
                return ResourceManager.GetString("MsgRevokePassword", resourceCulture);
            }
        }

        public void CreatePassword(IFCpu fCpu, SecureString newPassword)
        {
            IPasswordType type = m_PasswordTypeFactory.CreatePasswordType(fCpu);
            WritePassword(fCpu, type.CreatePassword(newPassword));
        }

        public void ChangePassword(IFCpu fCpu, SecureString newPassword, SecureString currentPassword)
        {
            if (CheckPassword(fCpu, currentPassword))
            {
                m_FailsafeAccessControl.SetLoginState(fCpu.ExtractEncapsulatedCoreObject().Id, AccessRight.Login);
                WritePassword(fCpu, GetPassword(fCpu, newPassword));
            }
        }

        public void RevokePassword(IFCpu fCpu)
        {
            WritePassword(fCpu, null);
        }

        public IPasswordType CreatePasswordType(IFCpu controllerTarget)
        {
            return m_PasswordTypeFactory.CreatePasswordType(controllerTarget);
        }

        public bool CheckPassword(IFCpu fCpu, SecureString password)
        {
            return GetPassword(fCpu, password).Equals(fCpu.FailsafeProgram.Password);
        }

        public bool CheckPasswordForEquality(IPasswordType passwordType, SecureString newPassword, IPassword oldPassword)
        {
            return passwordType.CreatePassword(newPassword).Equals(oldPassword);
        }

        private void WritePassword(IFCpu fCpu, IPassword password)
        {
            fCpu.FailsafeProgram.Password = password;
        }

        private IPassword GetPassword(IFCpu fCpu, SecureString newPassword)
        {
            return m_PasswordTypeFactory.CreatePasswordType(fCpu).CreatePassword(newPassword);
        }
    }
}
