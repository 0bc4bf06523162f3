/*
 * Extends the target document cache with an update that takes all PLC entity documents and returns
 * the resulting work as a list of IDeferredAction.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    internal interface IOnlinePlusTargetUnmatchedDocumentStaticCache: IOnlinePlusTargetDocumentCache
    {
        IList<IDeferredAction> UpdateOnlineDocumentCoreObjects(PlcEntityDocuments allDocuments);
    }
}
