using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// An implementation of this interface is obtained via IControllerTarget
    /// when the controller type is Controller.
    /// Therefore this interface must be implemented for the catergory Controller.
    /// Interface is only internal used, no direct call from host.
    /// </summary>
    [PublicUse]
    public interface IBlockSyntaxCheck : ISyntaxCheck, IDisposable
    {
        /// <summary>
        /// Looks up the block interface information for a reference id.
        /// </summary>
        IBlockInterfaceInfo GetBlockInterfaceInfo(int refId);
        int GetBlockInterfaceRefIdFromTypeRefId(int refId, int uId, IIdentification identification);
        /// <summary>
        /// CanInsertAsCall is meant to be asked before InsertCall for the same object.
        /// </summary>
        bool CanInsertAsCall(ICoreObject coreObject, IIdentification identification);
        /// <summary>
        /// Returns an int. The message cell, instance name and local flag are returned through out
        /// parameters.
        /// </summary>
        int InsertCall(ICoreObject coreObject, int uId, IIdentification identification, out IMessageCell messageCell, out String instanceName, out bool local);
    }
}
