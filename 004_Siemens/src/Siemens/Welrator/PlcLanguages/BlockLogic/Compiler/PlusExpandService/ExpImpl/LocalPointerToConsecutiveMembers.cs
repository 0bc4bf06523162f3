using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.AccessSrc.PassIn;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.Factory;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.MC7plus.Fluent;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.Exp;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.ExpImpl
{
    /// <summary>
    /// Implementation of the interface for expanding a pointer to all members; e.g. the last element is capacity.
    /// </summary>
	internal class LocalPointerToConsecutiveMembers : ILocalPointerToConsecutiveMembers
    {
        readonly IIdentFactory m_IdentFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalPointerToConsecutiveMembers"/> class.
        /// </summary>
        /// <param name="identFactory">The ident factory.</param>
        public LocalPointerToConsecutiveMembers(IIdentFactory identFactory)
        {
            if (identFactory == null)
            {
                throw new ArgumentNullException("identFactory");
            }

            m_IdentFactory = identFactory;
        }

        /// <summary>
        /// Expands a pointer which references all elements local variables.
        /// </summary>
        /// <param name="pointer">The expanded pointer.</param>
        /// <param name="write">if set to <c>true</c>, the pointer settings would be prepared for writing.</param>
        /// <param name="firstOperand">The operand.</param>
        /// <param name="repeationFactor">The repeation factor. How many elements would be covered by this pointer.</param>
        /// <returns>The resulting sequence.</returns>
        public ISequence Expand(out INativeIdent pointer, bool write, IOperand firstOperand, int repeationFactor)
        {
            if (firstOperand == null)
            {
                throw new ArgumentNullException("firstOperand");
            }

            // Only interface accesses carry the area and offsets this pointer needs.
            if (!(firstOperand is IInterfaceAccess))
            {
                throw new ArgumentException("access is expected as IInterfaceAccess", "firstOperand");
            }
            var access = firstOperand as IInterfaceAccess;

            var opSequence = new List<IPlusStatement>();
            // The accessed parameter area selects the block pointer the offset is relative to.
            int ptrNr = GetInstancePointerNr(access.AccessedArea);
            // relative from block begin
            ulong byteOffset = access.AbsOffset + Convert.ToUInt64(access.RelOffset);
            // s7: byte, s7+: bit
            ulong byteRepeation = (ulong)(CalcSizeInBytes((int)firstOperand.BitSize) * repeationFactor);

            // base pointer: from ptrNr, plus offset
            opSequence.Add(_(PlusOperator.ld)._Local.Pointer(out pointer)._Block.Pointer(ptrNr)._(TypeClass.DInt)._Const.DInt(byteOffset)._());
            // set access length
            opSequence.Add(_(PlusOperator.pw)._Write(write)._Const.UInt(byteRepeation)._(pointer)._());

            return new Sequence(opSequence, new[] { pointer });
        }

        MC7plus.Fluent.RelFlagTypeOperand _(PlusOperator operation)
        {
            return new MC7plus.Fluent.RelFlagTypeOperand(m_IdentFactory, new PlusStatement(operation));
        }

        /// <summary>
        /// IN uses pointer 2, Out uses 3, and Stat or any other area falls back to 4.
        /// </summary>
        static int GetInstancePointerNr(ParameterArea area)
        {
            switch (area)
            {
                case ParameterArea.IN:
                    return 2;
                case ParameterArea.Out:
                    return 3;
                case ParameterArea.Stat:
                default:
                    return 4;
            }
        }

        /// <summary>
        /// Rounds up to whole bytes: 0 bits gives 0, 1 to 8 bits give 1, 9 bits give 2.
        /// </summary>
        internal static int CalcSizeInBytes(int bitSize)
        {
            int sizeInBytes = 0;
            sizeInBytes = bitSize / 8; // number of full bytes
            if (bitSize % 8 != 0)
            {
                sizeInBytes++;
            }


            return sizeInBytes;
        }

        /// <summary>
        /// Rounds up to the next multiple of 8: 1 gives 8, 8 gives 8, 9 gives 16; integer division
        /// floors, so negative input is not rounded up the same way.
        /// </summary>
        internal static int GetPaddedSize(int actualSize)
        {
            var paddedSize = (((actualSize + 7) / 8) * 8);
            return paddedSize;
        }
    }
}
