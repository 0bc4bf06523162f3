/*
 * Tags a model change as New, Deleted or Changed; New is 0, so an unset value reads as New.
 */
using Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model.ModelElements;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model
{
    public enum CemModelChangeType
    {
        New = 0,
        Deleted = 1,
        Changed = 2
    }
}
