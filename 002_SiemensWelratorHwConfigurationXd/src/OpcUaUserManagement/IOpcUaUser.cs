using System.Security;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement
{
    /// <summary>
    /// IsEmptyPw marks a user that has no password set.
    /// </summary>
    internal interface IOpcUaUser : IUser
    {
        bool IsEmptyPw { get; set; }

        /// <summary>
        /// Sets the <see cref="IOpcUaUser"/> password.
        /// </summary>
        /// <param name="password">New password.</param>
        void SetUserPassword(SecureString password);
    }
}
