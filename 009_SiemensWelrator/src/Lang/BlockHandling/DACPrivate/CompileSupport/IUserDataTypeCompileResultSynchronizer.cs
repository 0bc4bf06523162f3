/*
 * Declares a contract that applies a list of byte arrays to a user data type's entity compile
 * result store.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport
{
    internal interface IUserDataTypeCompileResultSynchronizer
    {
        void Synchronize(List<byte[]> omspData, IPlusLoadableEntityCompileResultStore entityCompileResultStore);
    }
}
