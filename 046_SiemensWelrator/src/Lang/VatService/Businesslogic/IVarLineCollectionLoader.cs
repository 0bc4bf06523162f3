/*
 * Declares loading of the var line collection, with options for collisions and for changed line
 * UIds, and a query for each line UId.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.Lang.VatService.Businesslogic
{
    internal interface IVarLineCollectionLoader
    {
        void LoadVarLineCollection(bool andStoreCheckedCollisions, IList<int> takeCareOfChangedLineUId);

        bool LineWithUIdWasChangedByCheckAndAdapt(int uId);
    }
}
