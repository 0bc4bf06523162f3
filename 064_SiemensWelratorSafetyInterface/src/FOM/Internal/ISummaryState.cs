/*
 * Lets a caller read a summary state and hear when it changes.
 */
using System;
using Siemens.Automation.DomainServices.OnlineTreeService;

namespace Siemens.Welrator.Safety.Interface.FOM.Internal
{
    public interface ISummaryState
    {
        SummaryState GetSummaryState();

        event EventHandler<EventArgs> SummaryStateChanged;
    }
}
