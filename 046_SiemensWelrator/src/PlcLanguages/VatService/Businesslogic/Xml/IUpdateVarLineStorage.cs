using System.Collections.Generic;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.Xml
{
    /// <summary>
    /// The update var line storage of the PLC languages (named by VarLineStorage).
    /// </summary>
    public interface IUpdateVarLineStorage
    {
        void SetIsDeleted();
        IList<string> UpdateStorage(IVarLineStorage currStorage, string changedObjectName);
    }
}
