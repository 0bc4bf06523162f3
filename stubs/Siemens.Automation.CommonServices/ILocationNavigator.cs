// Stands in for the host framework's Siemens.Automation.CommonServices interface ILocationNavigator, as the PLC languages name it.
using Siemens.Automation.Basics;
using System;
namespace Siemens.Automation.CommonServices
{
    public interface ILocationNavigator
    {
        event EventHandler Changed;
        MultiLanguageString LocationText { get; }
        void Goto(IWorkingContext wc, IMessageCell info);
        bool CanGoto(IWorkingContext wc);
    }
}
