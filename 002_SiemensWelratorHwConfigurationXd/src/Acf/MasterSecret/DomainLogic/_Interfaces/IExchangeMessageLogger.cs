/*
 * Declares logging hooks for an exchange: one takes action data on upgrade, the other takes an
 * exchange item on downgrade.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DomainLogic._Interfaces
{
    internal interface IExchangeMessageLogger
    {
        void LogOnUpgrade(IActionData actionData);
        void LogOnDowngrade(IActionDataExchangeItem exchangeItem);
    }
}
