using System;

namespace Siemens.Welrator.Lang.BlockInterface.DOLInternal.Compile.DataBlockBlobs
{
    /// <summary>
    /// Generates the optimized element blobs of data blocks during a compile session. Disposing it disposes
    /// what it generated that its callers did not dispose themselves.
    /// </summary>
    public interface IDataBlockBlobGenerator : IDisposable
    {
    }
}
