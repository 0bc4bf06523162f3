/*
 * Gives the Openness user management service of an OPC UA submodule, given the submodule's
 * configuration object.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Openness
{
    internal interface IOpennessOpcUaUserManagementCreator
    {
        IOpennessOpcUaUserManagementService GetOpennessOpcUaUserManagementService(IConfigBase opcUaSubmodule);
    }
}
