/*
 * Common contract of the disposable download and upload handlers. Each one holds a settable
 * ILoadServiceData, builds its load messages, and reports whether an Openness download is allowed.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface IFailsafeLoadBase:IDisposable
    {
        ILoadServiceData LoadServiceData { get; set; }

        bool IsOpennessDownloadAllowed { get; }

        /// <summary>
        /// Takes new load service data so that an existing handler can be used again without being
        /// recreated.
        /// </summary>
        void ReInitialize(ILoadServiceData loadServiceData);

        void BuildMessages();

        void TryShowOpennessProhibitionMessage();

        void TryShowPreDownloadCheckExtensionMessage(IProductExtender productExtender, IFailsafeObjectFactory failsafeObjectFactory);
    }
}
