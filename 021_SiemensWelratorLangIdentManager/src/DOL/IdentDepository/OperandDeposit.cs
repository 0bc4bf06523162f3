/*
 * Exposes an operand ident through an IdentDeposit by forwarding every IOperand member to the
 * inherited MyIdent, cast to IOperand. DataTypeReference is the only member here that writes, and
 * its setter passes the value on to the wrapped operand, so the change lands there and not in the
 * deposit. BitSize is virtual so that derived deposits can replace it.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.W;
using Siemens.Welrator.Lang.IdentManager.DOL.XRef;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentDepository
{
    /// <summary>
    /// don't need to seal it just because it is the same as the other deposits. it can
    /// really deserve derivation
    /// </summary>
    class OperandDeposit : IdentDeposit, IOperand
    {
        /// <summary>
        /// The as cast gives null when the wrapped ident is not an IOperand, and every member would
        /// then throw NullReferenceException.
        /// </summary>
        IOperand MyOperand
        {
            get
            {
                return this.MyIdent as IOperand;
            }
        }
        public OperandDeposit(IOperand realIdent, IdentDepository depository)
            : base(realIdent, depository)
        {
        }
        public ISplSwType Type
        {
            get { return MyOperand.Type; }
        }
        public virtual uint BitSize
        {
            get { return MyOperand.BitSize; }
        }
        public OperandWidth Width
        {
            get { return MyOperand.Width; }
        }
        public ITypeOperand DataTypeReference
        {
            get { return MyOperand.DataTypeReference; }
            // The write goes straight through, so later readers of the wrapped operand see the new
            // reference too.
            set { MyOperand.DataTypeReference = value; }
        }
        public string AbsDispString
        {
            get { return MyOperand.AbsDispString; }
        }
        /// <summary>
        /// When a caller omits the argument, default(Mnemonic) is passed through unchanged and the
        /// wrapped operand decides what that value means.
        /// </summary>
        public string GetAbsDispString(Siemens.Automation.DomainModel.Mnemonic mnemonic = default(Siemens.Automation.DomainModel.Mnemonic))
        {
            return MyOperand.GetAbsDispString(mnemonic);
        }
    }
}
