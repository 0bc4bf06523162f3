using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.VatService.ApplicationServices.TagComments
{
    /// <summary>
    /// The operand owner of the PLC languages (implemented by VarLine).
    /// </summary>
    public interface IOperandOwner
    {
        event EventHandler OperandObjectExchanged;

        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage Operand { get; }
    }
}
