/*
 * Declares one query, the password complexity rules as a sequence of IPasswordRule, for checking
 * passwords of OPC UA users set through Openness.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.EditorSupport.PvcUI;
using Siemens.Welrator.HwConfiguration.ModulesFramework;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Interfaces
{
    internal interface IOpennessOpcUaPasswordPolicyRuleProvider
    {
        IEnumerable<IPasswordRule> GetPasswordComplexityRules();
    }
}
