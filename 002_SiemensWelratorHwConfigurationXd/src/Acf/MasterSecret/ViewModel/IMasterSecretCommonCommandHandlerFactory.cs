/*
 * Builds a master secret command handler for one CPU, given by its core object.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.MasterSecret;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel
{
    internal interface IMasterSecretCommonCommandHandlerFactory
    {
        IMasterSecretCommonCommandHandler Create(ICoreObject cpu);
    }
}
