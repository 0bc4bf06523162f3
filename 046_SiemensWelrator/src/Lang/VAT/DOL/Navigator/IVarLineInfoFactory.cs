/*
 * Declares one step that reads an IVarTableStorage into a sequence of ILineInfo items, with an
 * IIdentManager passed in alongside it.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Navigator;

namespace Siemens.Welrator.Lang.VAT.DOL.Navigator
{
    internal interface IVarLineInfoFactory
    {
        IEnumerable<ILineInfo> ReadLines(
            IVarTableStorage storage, 
            IIdentManager identManager);
    }
}
