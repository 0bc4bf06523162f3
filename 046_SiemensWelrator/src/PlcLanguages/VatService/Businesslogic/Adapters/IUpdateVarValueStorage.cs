using System.Collections.Generic;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.Adapters
{
    /// <summary>
    /// The update var value storage of the PLC languages (named by VarValueStorage).
    /// </summary>
    public interface IUpdateVarValueStorage
    {
        IList<string> UpdateStorage(IVarValueStorage currStorage);
    }
}
