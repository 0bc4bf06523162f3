/*
 * Lists the internal families and fetches a single family by its FamilyType value.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Interfaces;

internal interface IInternalFamilyLib
{
    IEnumerable<IFLDInternalFamily> GetFamilies();
    IFLDInternalFamily GetFLDInternalFamily(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType familyType);
}
