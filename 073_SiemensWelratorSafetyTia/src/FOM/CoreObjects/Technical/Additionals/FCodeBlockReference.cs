/*
 * Resolves a code-block reference through ITypeOperand.GetBlock and the failsafe object factory.
 * Equality and hashing are based on the resolved code block, and the hash falls back to the
 * reference name when nothing resolves.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    using System;

    using Siemens.Welrator.Hwcn;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Safety.Interface.Common.Idents;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Lang.Types.DOLExternal;

    internal class FCodeBlockReference :
        FBlockReferenceBase<IFCodeBlockReference>, IFCodeBlockReference
    {
        public FCodeBlockReference(
            IIdentWrapper ident,
            IFailsafeObjectFactory failsafeObjectFactory)
            : base(ident, failsafeObjectFactory)
        {
        }

        public bool HasCodeBlock
        {
            get
            {
                // True only when the ident is an ITypeOperand, GetBlock is non-null and the
                // factory can create an IFCodeBlock; it is recomputed on every access.
                var typeOperand = Ident.IecplIdent as ITypeOperand;
                if (typeOperand != null)
                {
                    var block = typeOperand.GetBlock();
                    if (block != null)
                    {
                        IFCodeBlock codeBlock;
                        return FailsafeObjectFactory.TryCreate(block, out codeBlock);
                    }
                }
                return false;
            }
        }

        public IFCodeBlock CodeBlock
        {
            // There are no checks here, so callers test HasCodeBlock first or the cast or factory
            // may throw.
            get { return FailsafeObjectFactory.Create<IFCodeBlock>(((ITypeOperand) Ident.IecplIdent).GetBlock()); }
        }

        protected override bool EqualsInternal(IFCodeBlockReference other)
        {
            // An unresolved reference compares unequal even to another unresolved one with the
            // same name, though both hash by Name.
            if (!HasCodeBlock)
            {
                return false;
            }

            if (other == null) throw new ArgumentNullException("other");
            return other.HasCodeBlock && CodeBlock.Equals(other.CodeBlock);
        }

        protected override int GetHashCodeInternal()
        {
            if (!HasCodeBlock)
            {
                return Name.GetHashCode();
            }

            return CodeBlock.GetHashCode();
        }
    }
}
