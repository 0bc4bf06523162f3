/*
 * Declares a disposable source of online module infos. It also raises an event, carrying plain
 * EventArgs, when the online target is deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Tia.KnowHow.ModuleAddressMapping
{
    public interface IOnlineModuleObserver : IDisposable
    {
        IEnumerable<IFailsafeModuledataInfo> GetOnlineModuleInfos();
        event EventHandler<EventArgs> OnlineTargetDeleted;
    }
}
