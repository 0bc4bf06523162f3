/*
 * Reads one variable from a PLC over an online session: the global RID service yields an object
 * id, the session's proxy root resolves it to an object, and the variable comes back as a Value,
 * or null when the session is null or a step fails.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.RidService;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
    internal class PlcContentLocator : VelvoTroContentLocator
    {
        public Value FindPlcContentOmsValue(ClientSession onlineSession)
        {
            if (onlineSession == null)
                return null;

            uint globalContansRid = (uint)new RidServiceFactory().GetGlobalRidService().GetGlobalConstantsRid((OnlineRid)4273u, 65535u);

            Value val = new Value();
            Object obj = new Object();

            Error error = ((Object)onlineSession.ProxyObjectRoot).GetObjectFromID(globalContansRid, ref obj);
            if (error.Succeeded)
                error = obj.GetVariable(new Aid(4275), val);

            if (error.Failed)
            {
                // On failure the Value is disposed here; on success ownership passes to the
                // caller.
                val.Dispose();
                return null;
            }

            return val;
        }
    }
}
