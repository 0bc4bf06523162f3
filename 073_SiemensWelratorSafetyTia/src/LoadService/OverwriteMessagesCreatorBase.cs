/*
 * Abstract common base for the overwrite creators; it adds no behavior and only passes the five
 * dependencies through to MessagesCreatorBase.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal abstract class OverwriteMessagesCreatorBase : MessagesCreatorBase, IOverwriteMessagesCreatorBase, IMessagesCreatorBase
    {
        protected OverwriteMessagesCreatorBase(ILoadServiceData loadServiceData, ILoadServiceBLFactory downloadFactory, IFailsafeBasicBlockLogic fBlockLogic, IFailsafeObjectFactory fObjectFactory, IFOnlineDlc fOnlineDlc) : base(loadServiceData, downloadFactory, fBlockLogic, fObjectFactory, fOnlineDlc)
        {
        }
    }
}
