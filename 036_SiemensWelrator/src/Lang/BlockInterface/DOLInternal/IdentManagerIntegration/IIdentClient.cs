/*
 * Adapts idents from a list of OperandUpdateInfo and reports two capability flags, monitoring
 * notifications and constant support. Observe takes a client info object and returns an
 * IDisposable as the handle for that observation.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.BlockInterface.DOLInternal.IdentManagerIntegration
{
    public interface IIdentClient
    {
        bool IsMonitoringNotifications { get; }

        bool SupportsConstants { get; }

        void AdaptIdents(IList<OperandUpdateInfo> operandUpdateInfos);

        IDisposable Observe(object clientInfo);
    }
}
