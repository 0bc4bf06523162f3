/*
 * Gets or creates the serial number preview messages for a load from the online service and the
 * load service data.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface ISerialNumberLoadMessageDecision
    {
        void GetOrCreateSerialNumberLoadPreviewMessages(
            IFailsafeOnlineService failsafeOnlineService, ILoadServiceData loadServiceData);
    }
}
