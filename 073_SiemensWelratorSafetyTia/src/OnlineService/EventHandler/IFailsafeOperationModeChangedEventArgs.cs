/*
 * Event argument contract whose single member is the online CPU the event refers to.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.OnlineService.EventHandler
{
    internal interface IFailsafeOperationModeChangedEventArgs
    {
        IUnspecificOnlineCpu OnlineCpu { get; }
    }
}
