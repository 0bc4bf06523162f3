/*
 * Declares the shared state that a dataset reader and writer work from. The connection settings,
 * online objects and adapters are settable, so whoever builds the context supplies them. The three
 * int-keyed lookup tables are get-only and are filled in place. The context is disposable.
 */
namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.ReaderWriter
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.OnlineAccess.OnlineInterface;
    using Siemens.Automation.OMSPlus.Managed;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Diagnostic.Online;
    using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices;

    using System;
    using System.Collections.Generic;
    using Siemens.Automation.DomainServices;

    /// <summary>
    /// Context of a dataset reader and writer.
    /// </summary>
    internal interface IReaderWriterContext : IDisposable
    {
        string ConnectionType { get; set; }

        ICoreObject OnlineHeadmodule { get; set; }

        IOnlineAccess OnlineAccess { get; set; }

        IOnlineAccessContextAttribute OnlineAccessContextAttribute { get; set; }

        IConfigBase OnlineCpu { get; set; }

        IOnlineService PlatformOnlineService { get; set; }

        /// <summary>
        /// Get-only, like the other two dictionaries, so callers add or remove entries but cannot
        /// swap the instance.
        /// </summary>
        IDictionary<int, ICoreObject> OnlineCoreObjects { get; }

        IDictionary<int, uint> LogicalAdressRelation { get; }

        IOamVariableControl OamVariableControl { get; set; }

        IClientSessionAdapter ClientSessionAdapter { get; set; }

        /// <summary>
        /// Holds Rid values of the kind that IClientSessionAdapter's subrange read and write calls
        /// take, looked up by int key.
        /// </summary>
        IDictionary<int, Rid> RidModuleSlotRelation { get; }

        bool IsPisdConfiguration { get; set; }

        IPnioConnection PnioConnection { get; set; }

        IFailsafeNoDilHeadModule FailsafeNoDilHeadModule { get; set; }
    }
}
