#region Using directives
using Siemens.Welrator.Safety.Tia.LoadService.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface;
#endregion

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// Base class for the classes creating the messages for deleting blocks in the download.
    /// </summary>
    internal abstract class DeleteMessagesCreatorBase : MessagesCreatorBase, IDeleteMessagesCreatorBase
    {
        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="loadServiceData">The data required in the LoadService.</param>
        /// <param name="downloadFactory">Factory to create different objects used in the load process.</param>
        /// <param name="fBlockLogic">Used to request data from the Siemens.Simatic.Safety.dll</param>
        /// <param name="fObjectFactory">The ffactory to create IFailsafeObjects</param>
        /// <param name="fOnlineDlc">The failsafe online access.</param>
        protected DeleteMessagesCreatorBase(ILoadServiceData loadServiceData, ILoadServiceBLFactory downloadFactory, IFailsafeBasicBlockLogic fBlockLogic, IFailsafeObjectFactory fObjectFactory, IFOnlineDlc fOnlineDlc)
            : base(loadServiceData, downloadFactory, fBlockLogic, fObjectFactory, fOnlineDlc)
        {
        }
    }
}
