/*
 * Disposable holder of five read-write block timestamps; LockoutChanges returns an IDisposable
 * that callers can scope with a using block.
 */
using System;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    public interface IBlockTimeStamps:IDisposable
    {
        DateTime CodeModificationTime { get; set; }
        DateTime CompileTime { get; set; }
        DateTime InterfaceModificationTime { get; set; }
        DateTime LoadRelevantModified { get; set; }
        DateTime Modified { get; set; }

        IDisposable LockoutChanges();
    }
}
