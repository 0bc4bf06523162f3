/*
 * Defines the ICemLogic.ModelChanged callback, which receives all changes of one notification
 * together as a read-only list of ICemModelChange.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model;
using Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model.ModelElements;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal
{
    public delegate void CemModelChangedHandler(IReadOnlyList<ICemModelChange> changes);
}
