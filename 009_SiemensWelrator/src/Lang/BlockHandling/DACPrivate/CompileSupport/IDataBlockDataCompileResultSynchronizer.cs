/*
 * Declares two ways to push compile output into a data block's result store: three separate binary
 * arrays (classic, retain, volatile), or a list of byte arrays for configured types.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport
{
    internal interface IDataBlockDataCompileResultSynchronizer
    {
        void SynchronizeBinaryData(byte[] classicBlob, byte[] retainBlob, byte[] volatileBlob, IPlusLoadableDataBlockCompileResultStore dataBlockCompileResultStore);
        void SynchronizeConfiguredTypes(List<byte[]> omspData, IPlusLoadableDataBlockCompileResultStore dataBlockCompileResultStore);
    }
}
