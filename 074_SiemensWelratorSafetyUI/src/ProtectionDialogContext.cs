/*
 * Holds the controller id, the controller name, the password and its password type as one
 * immutable bundle for a fail-safe password dialog; all four values are fixed at construction.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Security;

namespace Siemens.Welrator.Safety.UI
{
    class ProtectionDialogContext : IFailsafePasswordDialogContext
    {
        public ProtectionDialogContext(ObjectId plcId, string plcName, IPassword password, IPasswordType passwordType)
        {
            if (password == null)
            {
                throw new ArgumentNullException(nameof(password));
            }
            if (passwordType == null)
            {
                throw new ArgumentNullException(nameof(passwordType));
            }
            this.PlcId = plcId;
            this.PlcName = plcName;
            this.Password = password;
            this.PasswordType = passwordType;
        }

        public string PlcName { get; }

        public ObjectId PlcId { get; }

        public IPassword Password { get; }

        public IPasswordType PasswordType { get; }
    }
}
