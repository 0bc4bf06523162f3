/*
 * Shared base for builders of initialization statements. It creates constants from default-value
 * text, turns a type, a destination and a constant into a fill, struct-move or scalar-move
 * statement, and creates idents that address members in different memory areas. Derived classes
 * collect their output in the protected statement list that Statements exposes. Each struct move
 * also adds the penalty bytes of its struct type to a running total, counted once per type id,
 * which PenaltyBytes reports.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal.Managed;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Managed;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.Normalized;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    internal abstract class InitializerBase
    {
        /// <summary>
        /// Returns the list field itself rather than a copy, so callers see statements added later.
        /// </summary>
        public LinkedList<IBaseStatement> Statements { get { return m_StatementList; } }

        /// <summary>
        /// Sum of the penalty bytes of every distinct struct type id that has passed through
        /// CreateMOVE_STRUCT.
        /// </summary>
        public uint PenaltyBytes { get { return m_PenaltyBytes.Value; } }

        protected LinkedList<IBaseStatement> m_StatementList = new LinkedList<IBaseStatement>();

        /// <summary>
        /// Accumulates penalty bytes keyed by type id. A second Add for an id already seen is
        /// ignored even if its byte count differs, so Add(7, 12) followed by Add(7, 20) leaves
        /// Value at 12.
        /// </summary>
        private class TypePenaltyBytes
        {
            public UInt32 Value { get; private set; }

            public void Add( uint rid, uint penaltybytes )
            {
                if( m_Handled.Contains( rid ) )
                    return;

                m_Handled.Add( rid );

                Value += penaltybytes;
            }

            readonly HashSet<uint> m_Handled = new HashSet<uint>();
        }

        private readonly TypePenaltyBytes m_PenaltyBytes = new TypePenaltyBytes();

        protected readonly IIdentFactory m_IdentFactory;
        protected readonly PlcLanguages.BlockLogic.Parser m_Parser;
        /// <summary>
        /// Supplies the per-type penalty byte count that CreateMOVE_STRUCT records.
        /// </summary>
        private PlcLanguages.BlockLogic.Compiler.PenaltyBytes.Provider m_PBP;

        protected InitializerBase( IIdentManagerExternal identManager )
        {
            m_IdentFactory = identManager.IdentFactory;

            // A DOL parser working on string input, used only by Parse to turn default-value text
            // into init info.
            m_Parser = new PlcLanguages.BlockLogic.Parser( Siemens.Automation.DomainModel.Mnemonic.DOL, stringInput: true );
            m_Parser.IdentManager = identManager as IIdentManager;

            m_PBP = new PlcLanguages.BlockLogic.Compiler.PenaltyBytes.Provider( identManager );
        }

        /// <summary>
        /// Non-empty text is parsed against constType. When the text is null or empty, or parsing
        /// yields no init info, an init info that carries only the data type is used instead.
        /// </summary>
        protected IConstant NewConstant( TypeClass constType, string constValue )
        {
            IInitInfo initInfo = null;
            if( !string.IsNullOrEmpty( constValue ) )
            {
                initInfo = Parse( constValue, constType );
            }

            if( initInfo == null )
            {
                initInfo = new ParserInitInfo() { DataType = constType };
            }

            var ident = m_IdentFactory.CreateConstant( /*location*/null, constValue, initInfo, FormatFlags.None );
            // A null result from the factory is treated as an expansion error.
            if( ident == null )
                throw new PlusExpandException( "Native ident can not be null" );

            return ident;
        }

        private IInitInfo Parse( string defaultValue, TypeClass expectedType )
        {
            IInitInfo ii;
            m_Parser.InitValue( defaultValue, expectedType, out ii, false );
            return ii;
        }

        /// <summary>
        /// Arrays get a block fill of ChildrenCount copies at the element bit size. Structs get a
        /// struct move by their current type id. Every other type gets a plain move of its full bit
        /// size.
        /// </summary>
        protected IPlusStatement CreateMoveStatement( ITypeData type, IIdent moveDestination, IConstant constant, uint ChildrenCount )
        {
            IPlusStatement statement;
            if( type.IsArray )
            {
                statement = CreateFill_BLOCK( type.ElementBitSize, moveDestination, constant, (ulong)ChildrenCount );
            }
            else if( type.OperandType == TypeClass.STRUCT )
            {
                statement = CreateMOVE_STRUCT( (int)type.GetCurrentRId(), moveDestination, constant );
            }
            else
            {
                statement = CreateMOVE( type.BitSize, moveDestination, constant );
            }
            return statement;
        }

        protected PlusStatement CreateMOVE_STRUCT( int rid, IIdent dest, IConstant constant )
        {
            var retVal = new PlusStatement( PlusOperator._MOVE_STRUCT );

            // The struct's type id travels as a decimal DINT constant in operand 0, ahead of the
            // destination and the source constant.
            var cInfo = new ParserInitInfo()
            {
                DataType = TypeClass.DINT,
                DintVal = rid,
                ConstantFormat = Format.DEC
            };

            IConstant sourceRid = m_IdentFactory.CreateConstant( default( CrossRefLocation? ), string.Empty, cInfo, FormatFlags.None );

            retVal.SetOperand( 0, 0, sourceRid );
            retVal.SetOperand( 1, 0, dest );
            retVal.SetOperand( 2, 0, constant );

            // Records the penalty bytes of this struct type; ids already seen add nothing.
            m_PenaltyBytes.Add( (uint)rid, m_PBP.GetFor( (uint)rid ) );

            return retVal;
        }

        /// <summary>
        /// Bit-sized elements use the X fill operator and carry only the count type. All other
        /// sizes use the S fill operator and carry both the element move type and the count type.
        /// For example, 100 elements of 16 bits give INT elements with a USINT count.
        /// </summary>
        protected PlusStatement CreateFill_BLOCK( uint bitsize, IIdent dest, IConstant constant, ulong count )
        {
            var opType = PlusOperator._S_FILL_BLOCK;

            TypeClass moveType = GetMoveOperandType( bitsize );

            if( moveType == TypeClass.BOOL )
                opType = PlusOperator._X_FILL_BLOCK;

            TypeClass countType = GetTypeFittingToValue( count );

            IConstant cCount = NewConstant( countType, count.ToString() );

            PlusStatement statement = new PlusStatement( opType );
            statement.SetOperand( 0, 0, dest );
            statement.SetOperand( 1, 0, constant );
            statement.SetOperand( 2, 0, cCount );

            if( moveType == TypeClass.BOOL )
                statement.Types = new TypeClass[] { countType };
            else
                statement.Types = new TypeClass[] { moveType, countType };

            return statement;
        }

        /// <summary>
        /// Picks the smallest unsigned type that holds count: 255 gives USINT, 256 gives UINT,
        /// 70000 gives UDINT, and anything above 32 bits gives ULINT.
        /// </summary>
        private static TypeClass GetTypeFittingToValue( ulong count )
        {
            if( count <= 0xFF )
                return TypeClass.USINT;
            else if( count <= 0xFFFF )
                return TypeClass.UINT;
            else if( count <= 0xFFFFFFFF )
                return TypeClass.UDINT;

            return TypeClass.ULINT;
        }

        /// <summary>
        /// A 1-bit move uses the BOOL operator and has no type list. Every other width uses the
        /// DINT move operator tagged with the width's type, so a 64-bit move is tagged LWORD.
        /// </summary>
        protected PlusStatement CreateMOVE( uint bitsize, IIdent dest, IIdent src )
        {
            var typeClass = GetMoveOperandType( bitsize );

            PlusOperator o = PlusOperator._MOVE_DINT;
            if( typeClass == TypeClass.BOOL )
                o = PlusOperator._MOVE_BOOL;
            PlusStatement statement = new PlusStatement( o );
            statement.SetOperand( 0, 0, dest );
            statement.SetOperand( 1, 0, src );
            if( typeClass != TypeClass.BOOL )
            {
                statement.Types = new TypeClass[] { typeClass };
            }
            return statement;
        }

        protected PlusStatement CreateNaddrNil( IIdent pointer )
        {
            var statement = new PlusStatement( PlusOperator._NIL_B );
            statement.SetOperand( 0, 0, pointer );
            return statement;
        }

        /// <summary>
        /// Addresses the member through its layout slot type and slot number. TEMP members get
        /// local scope and all other members get global scope.
        /// </summary>
        protected IIdent CreateIdentVariant( IMember member )
        {
            IMemberLayout blay = member.MemoryLayout.Member;
            var scope = member.Section == Section.TEMP
                ? OperandScope.Local
                : OperandScope.Global;
            var ret = m_IdentFactory.CreateNativeIdent( blay.SlotType, scope, blay.SlotNumber );
            return ret;
        }

        /// <summary>
        /// Always addresses the TEMP parameter area, using the member's absolute offset and element
        /// bit size, whatever section the member itself is in.
        /// </summary>
        protected IIdent CreateIdentTemp( IMember member )
        {
            var interfaceAccess = m_IdentFactory.CreateInterfaceAccess( default( CrossRefLocation? ),
                (uint)member.MemoryLayout.Member.AbsoluteOffset,
                member.TypeData.ElementBitSize,
                ParameterArea.TEMP );
            return interfaceAccess;
        }

        /// <summary>
        /// Returns null when the member's slot is REG0, so callers must cope with a missing ident.
        /// Otherwise it returns a global native ident for the slot.
        /// </summary>
        protected IIdent CreateIdentFC( IMember member )
        {
            IIdent fcIdent = null;
            IMemberLayout blay = member.MemoryLayout.Member;

            if( blay.SlotType != Location.REG0 )
            {
                fcIdent = m_IdentFactory.CreateNativeIdent( blay.SlotType, OperandScope.Global, blay.SlotNumber );
            }

            return fcIdent;
        }

        /// <summary>
        /// Only the exact widths 32, 16, 8 and 1 map to DINT, INT, BYTE and BOOL. Any other width,
        /// such as 64 or 24, falls back to LWORD.
        /// </summary>
        private static TypeClass GetMoveOperandType( uint bitsize )
        {
            // default
            TypeClass moveOperandType = TypeClass.LWORD;

            switch( bitsize )
            {
                case 32:
                    moveOperandType = TypeClass.DINT;
                    break;
                case 16:
                    moveOperandType = TypeClass.INT;
                    break;
                case 8:
                    moveOperandType = TypeClass.BYTE;
                    break;
                case 1:
                    moveOperandType = TypeClass.BOOL;
                    break;
            }

            return moveOperandType;
        }
    }
}
