/*
 * Adds one call to the global access contract, allowed in reader mode, that reports which kind of
 * data block the access targets.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    public interface IGlobalAccessInternal : IGlobalAccess
    {
        [ReaderMode_CallAllowed()]
        DatablockType GetTypeofDb();
    }
}
