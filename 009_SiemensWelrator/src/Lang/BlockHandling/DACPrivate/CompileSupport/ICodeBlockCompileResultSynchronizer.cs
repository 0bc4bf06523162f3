/*
 * Declares a contract that applies a list of byte arrays to a code block's compile result store.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport
{
    internal interface ICodeBlockCompileResultSynchronizer
    {
        void Synchronize(List<byte[]> omspData, IPlusLoadableEntityCompileResultStore codeBlockCompileResultStore);
    }
}
