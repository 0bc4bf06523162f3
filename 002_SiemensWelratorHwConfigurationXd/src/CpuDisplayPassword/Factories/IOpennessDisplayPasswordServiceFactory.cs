/*
 * Declares a factory that makes an openness display-password service for a given display module.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Openness;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Factories
{
    internal interface IOpennessDisplayPasswordServiceFactory
    {
        /// <summary>
        /// The module passed is the one whose display password the returned service acts on.
        /// </summary>
        IOpennessDisplayPasswordService CreateService(IConfigBase displayModule);
    }
}
