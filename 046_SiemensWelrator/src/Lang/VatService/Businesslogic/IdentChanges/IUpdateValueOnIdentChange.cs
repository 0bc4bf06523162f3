// ReSharper disable once CheckNamespace
namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentChanges
{
    /// <summary>
    /// Joins the checks and the update steps, and adds a prepare call that is told whether the
    /// address operand changed.
    /// </summary>
    internal interface IUpdateValueOnIdentChange : ICanHandleUpdateOnIdentChange, IUpdateOnIdentChange
    {
        void PrepareBecauseOperandChanged(bool addressOperandHasChanged);
    }
}
