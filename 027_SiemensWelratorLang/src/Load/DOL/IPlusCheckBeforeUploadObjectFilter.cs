/*
 * Filters the given list in place, removing the entries that equal the online ES object for the
 * given upload action.
 */
using Siemens.Automation.ObjectFrame;
using static Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload.PlusBlockConsistencyService;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Load.DOL
{
    internal interface IPlusCheckBeforeUploadObjectFilter
    {
        void RemoveEqualObject(UploadActionEnum uploadAction, ICoreObject onlineEsObject,
            IList<ICoreObject> collectionToFilter);
    }
}
