using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport;

namespace Siemens.Welrator.Lang.BlockHandling.DAC.CompileSupport
{
    /// <summary>
    /// Hands the binary data a compile gave a code block or data block on to the block's compile result store.
    /// </summary>
    internal sealed class BlockCompileResultSynchronizer : ICodeBlockCompileResultSynchronizer, IDataBlockDataCompileResultSynchronizer
    {
        public void Synchronize(List<byte[]> omspData, IPlusLoadableEntityCompileResultStore codeBlockCompileResultStore)
        {
            codeBlockCompileResultStore.SetOmspData(omspData);
        }

        public void SynchronizeBinaryData(byte[] classicBlob, byte[] retainBlob, byte[] volatileBlob, IPlusLoadableDataBlockCompileResultStore dataBlockCompileResultStore)
        {
            dataBlockCompileResultStore.SetBinaryData(retainBlob, volatileBlob, classicBlob);
        }

        public void SynchronizeConfiguredTypes(List<byte[]> omspData, IPlusLoadableDataBlockCompileResultStore dataBlockCompileResultStore)
        {
            dataBlockCompileResultStore.SetOmspData(omspData);
        }
    }
}
