/*
 * A disposable failsafe connection that yields online blocks from a card reader and tells whether
 * its associated PLC is online.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Connections
{
    internal interface ICardReaderConnection:IFailsafeConnection,IDisposable
    {
        IEnumerable<IFOnlineBlock> GetBlocksFromCardReader { get; }
        bool IsAssociatedPlcOnline { get; }
    }
}
