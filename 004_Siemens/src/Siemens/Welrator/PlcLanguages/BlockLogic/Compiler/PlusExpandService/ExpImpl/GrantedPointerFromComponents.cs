using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.MC7plus.Fluent;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.Exp;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.ExpImpl
{
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Extensions;
    using Siemens.Welrator.Lang.Common.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
    using Siemens.Welrator.Lang.Types.DOL.Type2.Int;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.MC7plus;

    /// <summary>
    /// Implementation of the interface for expanding to a pointer by DB-number, area and offset.
    /// </summary>
    internal class GrantedPointerFromComponents : IGrantedPointerFromComponents
    {
        readonly IIdentFactory m_IdentFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="GrantedPointerFromComponents"/> class.
        /// </summary>
        /// <param name="identFactory">ident factory instance.</param>
        public GrantedPointerFromComponents(IIdentFactory identFactory)
        {
            if (identFactory == null)
            {
                throw new ArgumentNullException("identFactory");
            }

            m_IdentFactory = identFactory;
        }

        /// <summary>
        /// Expands pointer specified by the database number, the area and the offset.
        /// </summary>
        /// <param name="pointer">The created pointer with respect to the granted length.</param>
        /// <param name="dbNr">The database number (0 for area memory).</param>
        /// <param name="area">The area.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="grantedLength">The length in bytes.</param>
        /// <param name="write">
        /// if set to <c>true</c>, the accessor returns the pointer with write intend.
        /// </param>
        /// <returns>
        /// The resulting sequence.
        /// </returns>
        public ISequence Expand(out INativeIdent pointer, IOperand dbNr, IOperand area, IOperand offset, IOperand grantedLength, bool write = true)
        {
            var sequence = new List<IPlusStatement>();

            // A constant length allows a fixed-length pointer statement; otherwise the length is
            // checked at runtime through a slot.
            if (grantedLength is IConstant)
            {
                // more specific case (which implies general case, so first)
                if (dbNr is IConstant && area is IConstant && offset is IConstant)
                {
                    // usually, the length is detected at the caller side
                    IIdent operand = GetDirectAccess(dbNr as IConstant, area as IConstant, offset as IConstant);
                    // With all components constant, the address is resolved at compile time into a
                    // direct access operand, and the pointer is built from it with the given
                    // length.
                    sequence.Add(_(PlusOperator._w_stS)._Write(write)._(grantedLength)  
                                    ._Local.Pointer(out pointer)
                                    ._(operand)        
                                    ._());
                }
                else
                {
                    // calculate length at runtime
                    sequence.Add(_(PlusOperator._w_cpS)._Write(write)._(grantedLength)          // OUT2 = grantedLength
                                    ._Local.Pointer(out pointer)                                // OUT1 = UDWORD
                                    ._(dbNr)                                                              // IN1
                                    ._(area)                                                              // IN2
                                    ._(offset)                                                            // IN3
                                    ._());
                }
            }
            else
            {
                // get 1 byte slot and clean it
                INativeIdent slot;
                // A one-bit slot is allocated and then cleared by tz before cp runs, so the slot
                // starts from a known state.
                sequence.Add(_(PlusOperator.newSlot_bit)._Local.SlotBit(out slot)._());
                sequence.Add(_(PlusOperator.tz)._());
                sequence.Add(_(PlusOperator.cp)._Write(write)._Local.Pointer(out pointer)           // OUT1 = UDWORD
                                                   ._(dbNr)                                               // IN1
                                                   ._(area)                                               // IN2
                                                   ._(offset)                                             // IN3
                                                   ._(grantedLength)                                      // IN4
                                                   ._());

                // The slot is deleted right after cp and its lifetime ends on that statement, so
                // it never outlives this sequence.
                sequence.Add(_(PlusOperator.delete) // access slot in ZF
                                 ._(slot)
                                 .SetEndLifeTimeOf(slot)
                                 );
            }

            // The caller must end the pointer's lifetime through the returned sequence.
            return new Sequence(sequence, new[] { pointer });
        }

        private IIdent GetDirectAccess(IConstant dbNr, IConstant area, IConstant offset)
        {
            // Get area and offset of dataset in original table
            int dbnumber = dbNr.ConstantValue.DintVal;
            // The area arrives as a byte constant and is mapped to a regular Area before the
            // switch.
            Area selectedArea = area.ConstantValue.ByteValue.AsRegularArea();
            uint selectedOffset = offset.ConstantValue.UDintVal;

            // Store dataset in original table
            IIdent content = null;

            // Determine source area
            switch (selectedArea)
            {
                // These areas are addressed by block number and offset with byte width; the block
                // number is passed even where it may not apply.
                case Area.DB: case Area.DI: case Area.L: case Area.Per:
                    content = m_IdentFactory.CreateGlobalAccess(dbnumber, selectedOffset, OperandWidth.Byte, selectedArea.ToParameterArea());
                    break;
                // Input and in-out interface areas become interface accesses one byte long, with
                // no owning block.
                case Area.I_: case Area.LocD: // parameterized by FC
                    content = m_IdentFactory.CreateInterfaceAccess(null, selectedOffset, 1, 
                        selectedArea == Area.I_ ? ParameterArea.IN : ParameterArea.InOut);
                    break;
                // Other areas use a simple access when they map to an operand range, and a native
                // area access with zero length otherwise.
                default: // Access to undelying memory e.g. interface:I, Static:X, ...
                    OperandRange range;
                    if(selectedArea.TryToOperandRange(out range))
                        content = m_IdentFactory.CreateSimpleAccess(null, range, selectedOffset, OperandWidth.Byte, SimpleAccessModifier.None);
                    else
                        content = ((INativeIdentFactoryInternal)m_IdentFactory).CreateNativeAreaAccess(selectedArea, selectedOffset, 0);
                    break;
            }

            // Memorize content
            return content;
        }

        /// <summary>
        /// Starts a fluent builder around a new statement for the given operator.
        /// </summary>
        MC7plus.Fluent.RelFlagTypeOperand _(PlusOperator operation)
        {
            return new MC7plus.Fluent.RelFlagTypeOperand(m_IdentFactory, new PlusStatement(operation));
        }
    }
}
