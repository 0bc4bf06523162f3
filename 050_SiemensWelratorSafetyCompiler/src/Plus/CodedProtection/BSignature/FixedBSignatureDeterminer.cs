/*
 * Decides whether an interface member of a block gets a multiplicand or an addend fixed
 * B-signature. The choice depends on the member's section and on whether the member is used as
 * input. GetFixedBSignatureTypeOf throws for any section other than InOut, Static, Temp or Return,
 * which the private Try method signals by returning false. The section is read through the virtual
 * GetSectionOf, so a subclass can take it from elsewhere. The block given to the constructor
 * matters only in the Return case.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature
{
    internal class FixedBSignatureDeterminer : IFixedBSignatureDeterminer
    {
        private IOfflineBlockBase BlockBase { get; }

        public FixedBSignatureDeterminer(IOfflineBlockBase blockBase)
        {
            if (blockBase == null)
            {
                throw new ArgumentNullException("blockBase");
            }
            BlockBase = blockBase;
        }

        public virtual FailsafeFixedBSignatureType GetFixedBSignatureTypeOf(IInterfaceMember member, bool isInput)
        {
            FailsafeFixedBSignatureType bSignature;
            // The message shows "---" when the member has no block.
            if (!TryGetFixedBSignatureTypeOf(member, isInput, out bSignature))
                throw new InvalidOperationException(string.Format("Unallowed section {0} for user blocks {1} for datamember {2}!",
                    member.Section, member.HasBlock ? member.Block.Name : "---", member.Name));
            return bSignature;
        }

        private bool TryGetFixedBSignatureTypeOf(IInterfaceMember member, bool isInput,
            out FailsafeFixedBSignatureType bSignature)
        {
            switch (GetSectionOf(member))
            {
                // InOut members are addends whatever isInput says.
                case Section.InOut:
                    bSignature = FailsafeFixedBSignatureType.Addend;
                    return true;
                case Section.Static:
                    // Static members used as input are multiplicands; otherwise they are addends.
                    if (isInput)
                        bSignature = FailsafeFixedBSignatureType.Multiplicand;
                    else
                        bSignature = FailsafeFixedBSignatureType.Addend;
                    return true;
                case Section.Temp:
                    // Temp members are always multiplicands.
                    bSignature = FailsafeFixedBSignatureType.Multiplicand;
                    return true;
                case Section.Return:
                    // For a block that passes this check, the return value is a multiplicand
                    // regardless of isInput; otherwise it follows isInput as Static does.
                    if (BlockIsIdbOfPlainLibrarySourceBlock())
                    {
                        bSignature = FailsafeFixedBSignatureType.Multiplicand;
                        return true;
                    }
                    bSignature = isInput ? FailsafeFixedBSignatureType.Multiplicand : FailsafeFixedBSignatureType.Addend;
                    return true;
                default:
                    // The Addend assigned here never reaches a caller, because the false result
                    // makes GetFixedBSignatureTypeOf throw.
                    bSignature = FailsafeFixedBSignatureType.Addend;
                    return false;
            }
        }

        /// <summary>
        /// Override point for where the section comes from; the base uses the member's own section.
        /// </summary>
        protected virtual Section GetSectionOf(IInterfaceMember member)
        {
            return member.Section;
        }

        private bool BlockIsIdbOfPlainLibrarySourceBlock()
        {
            // A block that is not an IFBlock yields null here, and null fails the type test, so
            // the result is false. All three conditions must hold: a coded system block extension,
            // a plain block present, and that plain block being a plain library source block.
            var fBlock = BlockBase as IFBlock;
            return fBlock?.FBlockExtension is IFCodedSystemBlock &&
                   fBlock.GetFBlockExtension<IFCodedSystemBlock>().HasPlainBlock &&
                   (fBlock.GetFBlockExtension<IFCodedSystemBlock>().PlainBlock is IFPlainLibrarySourceBlock);
        }
    }
}
