namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    using System.Collections.Generic;
    using DACPrivate.DataAbstraction;
    using DOLExternal.Ident;
    using DOL.Notification.Broker.Interfaces;
    using PlcLanguages.BlockLogic;

    /// <summary>
    /// Type operand of a code block (FB, FC, OB, method, CB): the parameter modification time,
    /// register passing and symbol information requests it was stored with.
    /// </summary>
    internal abstract class CodeBlockOperand : TypeOperand, ICodeBlockOperand
    {
        protected TempCodeBlockOperandData CodeBlockOperandData
        {
            get { return (TempCodeBlockOperandData)TempTypeOperandData; }
        }

        internal CodeBlockOperand(TempCodeBlockOperandData tempCodeBlockOperandData)
            : base(tempCodeBlockOperandData)
        {
        }

        public System.DateTime ParameterModified
        {
            get { return CodeBlockOperandData.ParameterModified; }
        }

        public bool ImplicitRegisterPassing
        {
            get { return CodeBlockOperandData.ImplicitRegisterPassing; }
        }

        public ushort SymbolInformationRequested
        {
            get { return CodeBlockOperandData.SymbolInformationRequested; }
        }

        public uint SymbolInformationPathRequested
        {
            get { return CodeBlockOperandData.SymbolInformationPathRequested; }
        }

        /// <summary>
        /// When the block this operand links to is no longer of its kind (e.g. an FB became an FC),
        /// returns the operand of <paramref name="blockIdents"/> whose kind fits the block, which
        /// then becomes the main block of the link; null when this operand still fits or none does.
        /// </summary>
        internal IIdent CheckAdaptLinkedBlockTypeMismatch(IList<IIdent> blockIdents, IIdentEventDispatcher myEventDispatcher, out bool mainBlockIsNew)
        {
            mainBlockIsNew = false;
            var iecplObject = IecplUtilities.GetIECPLObject(BlockObject);
            if (iecplObject == null || !LinkedBlockTypeMismatch(iecplObject))
            {
                return null;
            }

            foreach (IIdent ident in blockIdents)
            {
                var other = ident as CodeBlockOperand;
                if (other != null && other != this && !other.LinkedBlockTypeMismatch(iecplObject))
                {
                    mainBlockIsNew = true;
                    return other;
                }
            }
            return null;
        }
    }
}
