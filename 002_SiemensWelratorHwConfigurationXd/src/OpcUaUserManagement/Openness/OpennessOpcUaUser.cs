/*
 * Holds one OPC UA user's name, flags and password bytes, reachable only through the IUser and
 * IOpcUaUser interfaces. The password can be assigned directly as bytes, as
 * UserContainer.Deserialize does, or set through SetUserPassword, which computes the bytes from
 * the submodule given at construction.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Openness
{
    using System;
    using System.Security;

    using Siemens.Welrator.HwConfiguration.Basics.Basics;

    /// <summary>
    /// OPCUA user from Openness.
    /// </summary>
    internal class OpennessOpcUaUser : IOpcUaUser
    {
        private readonly IConfigBase m_OpcUaSubmodule;
        private byte[] m_Password;

        string IUser.Name { get; set; }

        byte[] IUser.Password
        {
            get { return this.m_Password; }
            set { this.m_Password = value; }
        }

        bool IUser.IsUmacUser { get; set; }

        bool IOpcUaUser.IsEmptyPw { get; set; }

        internal OpennessOpcUaUser(IConfigBase opcUaSubmodule)
        {
            if (opcUaSubmodule == null)
            {
                throw new ArgumentNullException(nameof(opcUaSubmodule));
            }

            this.m_OpcUaSubmodule = opcUaSubmodule;
        }

        /// <summary>
        /// Only the bytes returned by SecurityHelper are kept; the SecureString itself is not
        /// stored.
        /// </summary>
        void IOpcUaUser.SetUserPassword(SecureString password)
        {
            // Calculate new hash and set the property from openness API
            this.m_Password = SecurityHelper.CalcuatePasswordForUserManagement(this.m_OpcUaSubmodule, password, 2);
        }
    }
}
