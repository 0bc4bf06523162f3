/*
 * Abstract common base for the classic and Plus load creators; it adds no behavior and only
 * forwards the five dependencies to MessagesCreatorBase.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal abstract class LoadMessagesCreatorBase : MessagesCreatorBase, ILoadMessagesCreatorBase, IMessagesCreatorBase
    {
        protected LoadMessagesCreatorBase(ILoadServiceData loadServiceData, ILoadServiceBLFactory downloadFactory, IFailsafeBasicBlockLogic fBlockLogic, IFailsafeObjectFactory fObjectFactory, IFOnlineDlc fOnlineDlc) : base(loadServiceData, downloadFactory, fBlockLogic, fObjectFactory, fOnlineDlc)
        {
        }
    }
}
