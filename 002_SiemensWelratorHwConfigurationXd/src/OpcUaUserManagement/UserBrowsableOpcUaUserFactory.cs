using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement
{
    /// <summary>
    /// Creates the users of the user management grid as grid rows, each named "User" and the first
    /// number no user of the container has yet.
    /// </summary>
    internal class UserBrowsableOpcUaUserFactory : IOpcUaUserFactory
    {
        private readonly IUserContainer m_UserContainer;
        private readonly IWorkingContext m_WorkingContext;

        internal UserBrowsableOpcUaUserFactory(IUserContainer userContainer, IWorkingContext workingContext)
        {
            m_UserContainer = userContainer;
            m_WorkingContext = workingContext;
        }

        public IOpcUaUser Create()
        {
            int number = 1;
            while (m_UserContainer.Any(user => string.Equals(user.Name, "User" + number, StringComparison.OrdinalIgnoreCase)))
            {
                number++;
            }
            return new UserBrowsable(m_UserContainer, m_WorkingContext) { Name = "User" + number, Password = new byte[0], IsEmptyPw = true };
        }
    }
}
