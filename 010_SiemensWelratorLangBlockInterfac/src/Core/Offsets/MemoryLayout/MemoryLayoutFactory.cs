/*
 * Chooses the memory-layout object for a whole block declaration, for a single member, or for a
 * multi-instance line. The choice depends on offset flags, the block type family and the operand
 * type. Callers reach it through the shared Instance, since the constructor is private.
 * Declarations and parts without offsets get the shared NoOffsetsBlockMemoryLayout instead of a
 * computed layout.
 */
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using System;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout
{
    internal class MemoryLayoutFactory
    {
        private MemoryLayoutFactory() { }

        public IBlockMemoryLayout Create(IDeclaration decl, IXmlPartRoot root = null)
        {
            if (decl == null)
                throw new ArgumentNullException("decl");

            // A root passed in decides by its own TypeFlags whether offsets exist. Without one,
            // the declaration's HasOffsets decides, and its RootPart becomes the root that the
            // layout below is built over.
            if (root != null)
            {
                if (!Utilities.Has(root.TypeFlags, TypeFlags.HasOffsets))
                    return NoOffsetsBlockMemoryLayout.Instance;
            }
            else
            {
                if (!decl.HasOffsets)
                    return NoOffsetsBlockMemoryLayout.Instance;
                root = decl.RootPart;
            }

            // Static data blocks and static instance data blocks share the UDT layout and
            // functions get the FC layout; every other family falls to the general block layout.
            switch (decl.BlockTypeFamily)
            {
                case BlockTypeFamily.StaticDataBlock:
                case BlockTypeFamily.StaticInstanceDataBlock:
                    return new UDTMemoryLayout(root, decl);

                case BlockTypeFamily.Function:
                    return new FCBlockMemoryLayout(root, decl);

                default:
                    return new BlockMemoryLayout(root, decl);
            }
        }

        public IMemoryLayout Create(Member member)
        {
            if (member == null)
                throw new ArgumentNullException("member");

            // OB, DB and FC members are laid out as multi-instance members when they sit in
            // Var_In_Out or are IsBase, and as block slots otherwise. PointerBlockType always gets
            // a block slot and VOID gets no offsets. All other types split on whether the member
            // ID is an array element.
            switch (member.TypeDataPrivate.OperandType)
            {
                case TypeClass.OB:
                case TypeClass.DB:
                case TypeClass.FC:
                    if (member.Section == Section.Var_In_Out || member.IsBase)
                        return new MemoryLayout(new MultiFBMemberLayout(member), member.IsReferenceFreeAccess);

                    return new MemoryLayout(new BlockSlotLayout(member), member.IsReferenceFreeAccess);

                case TypeClass.PointerBlockType:
                    return new MemoryLayout(new BlockSlotLayout(member), member.IsReferenceFreeAccess);

                case TypeClass.VOID:
                    return NoOffsetsMemoryLayout.Instance;

                default:
                    MemberLayout layout = member.MemberID.IsArrayElement ? new ArrayElementLayout(member) : new MemberLayout(member);
                    return new MemoryLayout(layout, member.IsReferenceFreeAccess);
            }
        }

        public IMultiFBLayout CreateMultiInstanceLayout(IXmlPartLine xmlPartLine)
        {
            // Only OB, FC or DB lines that are in Var_In_Out, or whose last member ID is 49, get a
            // MultiFBMemberLayout; every other line returns null, so callers must handle null.
            switch (xmlPartLine.TypeData.OperandType)
            {
                case TypeClass.OB:
                case TypeClass.FC:
                case TypeClass.DB:
                    if (xmlPartLine.Section == Section.Var_In_Out || xmlPartLine.MemberID.LastId == 49u)
                        return new MultiFBMemberLayout(xmlPartLine);
                    break;
            }
            return null;
        }

        public static MemoryLayoutFactory Instance { get; } = new MemoryLayoutFactory();
    }
}
