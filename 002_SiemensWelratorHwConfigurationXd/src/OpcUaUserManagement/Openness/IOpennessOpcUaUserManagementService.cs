/*
 * User management of one OPC UA submodule for Openness: users are addressed by name, passwords are
 * passed as SecureString, and GetUserNames lists the names present.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.EditorSupport.PvcUI;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Interfaces;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Validation;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Openness
{
    internal interface IOpennessOpcUaUserManagementService
    {
        void AddUser(string userName, SecureString password);

        void DeleteUser(string userName);

        void ChangePassword(string userName, SecureString password);

        /// <summary>
        /// Returns names only; no password is handed out.
        /// </summary>
        IEnumerable<string> GetUserNames();
    }
}
