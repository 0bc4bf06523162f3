/*
 * Declares how connections to a target core object are opened, closed and disposed, as three
 * separate calls.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineAccess.OnlineInterface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    internal interface IOmspConnectionHandler
    {
        IConnection OpenConnection(ICoreObject target);
        void CloseConnection(IConnection connection);
        void DisposeConnection(IConnection connection);
    }
}
