using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Operand description collected by the parser; MakeIt turns it into an identifier and Type
    /// turns the width and range into a type-system type.
    /// </summary>
    public class ParserOperandInfo
    {
        private ushort m_ByteNum = 0;
        private ushort m_BitNum = 0;

        #region Properties

        /// <summary>
        /// This value specifies the type the parser has identifie for this operand.
        /// </summary>
        public OperandRange Range { get; set; }

        /// <summary>
        /// This value specifies the width the parser has identified for this operand.
        /// </summary>
        public OperandWidth Width { get; set; }

        /// <summary>
        /// This property gets or sets the data block number if any.
        /// </summary>
        public ushort DbNo { get; set; }

		/// <summary>
		/// This property gets or sets the parser data type.
		/// </summary>
		public TypeClass DataType { get; set; }

        // type number
        public int DataTypeNumber { get; set; }

        /// <summary>
        /// This method sets the byte number of the operand
        /// </summary>
        /// <param name="number">operands byte number</param>
        internal void SetByteNumber(int number)
        {
            // The value is cast without a range check, so a negative number or one above 65535
            // wraps around instead of raising an error.
            this.m_ByteNum = (ushort)number;
        }

        /// <summary>
        /// This method sets the bit number of the operand
        /// </summary>
        /// <param name="number">operands bit number</param>
        internal void SetBitNumber(int number)
        {
            // Cast without a range check; the bit number is later combined with the byte number in
            // AbsOffset and should stay within 0 to 7.
            this.m_BitNum = (ushort)number;
        }

        #endregion

        /// <summary>
        /// This method returns the identifier to the operand. For this function to succeed
        /// the CrossRef package has to be initialized and the addresstable must be loaded!
        /// </summary>
        internal IIdent MakeIt(CrossRefLocation location, IIdentManager identManager)
        {
            
            // A named operand becomes a named identifier; an unnamed one is built from its range
            // and byte number only.
            if (this.Name != null)
            {
				String name = this.Name;
                OperandScope identScope = OperandScope.Global;

                // A leading double quote marks a symbol; every quote is removed, not only the
                // outer pair.
                if (this.Name.StartsWith("\""))
                {
                    identScope = OperandScope.Symbol;
                    name = this.Name.Replace("\"", "");
                }
                else if (this.Name.StartsWith("#"))
                {
                    // A leading '#' marks a local variable; ParseIdent runs first and the '#' is
                    // removed after it, so its result must still begin with '#'.
                    identScope = OperandScope.Scratch;
                    bool isQuoted;
                    name = ParserUtilities.ParseIdent(this.Name, out isQuoted);
                    name = name.Remove(0, 1);   //remove the prefix #
                }

                // Any name without a quote or '#' prefix keeps Global scope.
                return identManager.IdentFactory.CreateIdent(location, name, identScope, AccessModifier.None);
            }
            else
            {
                // An SDB keyword is given a simple access with type class TypeSdb, because a type
                // operand cannot be created for it.
                if (this.Range == OperandRange.SdbKeyWord)
                {
                    // Can't create TypeOperand for Sdb since it needs a type address
                    return identManager.IdentFactory.CreateSimpleAccess(location, OperandRange.SdbKeyWord, this.m_ByteNum, TypeClass.TypeSdb, 0, false);
                }

                // Every other unnamed operand is treated as a UDT type operand; the "as" cast
                // gives null if the factory does not return an IOperand.
                return identManager.IdentFactory.CreateTypeOperand(location,
                                                                    BlockClass.Udt,
                                                                    this.m_ByteNum,
                                                                    false) as IOperand;
            }
        }

        /// <summary>
        /// This property returns the byte number of the operand
        /// </summary>
        public int ByteNumber
        {
            get
            {
                return this.m_ByteNum;
            }
        }

        /// <summary>
        /// This property returns the bit number of the operand
        /// </summary>
        public int BitNumber
        {
            get
            {
                return this.m_BitNum;
            }
        }

        /// <summary>
        /// This value contains the name of an operand in case of a symbol table or
        /// structure value.
        /// </summary>
        public string Name { get; set; }

        public SimpleAccessModifier SimAccModifier
        {
			get
			{
				SimpleAccessModifier nSimAccMod = SimpleAccessModifier.None;
				// Only LocDbd and Instance ranges get the DblFixed flag; all other ranges return
				// None.
				if ((Range == OperandRange.LocDbd) || (Range == OperandRange.Instance))
				{
					nSimAccMod = nSimAccMod | SimpleAccessModifier.DblFixed;
				}
				return nSimAccMod;
			}
        }

        /// <summary>
        /// Returns the absolute bit offset value of the operand (if any)
        /// </summary>
        public UInt32 AbsOffset
        {
            get
            {
                // Byte number times 8 plus the bit number; byte 12, bit 3 gives 12 << 3 | 3 = 99.
                return (uint)(ByteNumber << 3 | BitNumber);
            }
        }

        #region Convert Parser Type to TypeSystem Type

        /// <summary>
        /// Returns the operand in TypeSystem.
        /// </summary>
        public ISplSwType Type
        {
            get
            {
                // The width decides the type; the range is read only when the width is None or
                // Block, and any unmatched case gives Void with an empty name.
                switch (this.Width)
                {
                    case OperandWidth.Any: return GetSplType(0, TypeClass.Any, "Any");
                    case OperandWidth.Bit: return GetSplType(0, TypeClass.Bool, "Bool");
                    case OperandWidth.Byte: return GetSplType(0, TypeClass.Byte, "Byte");
                    case OperandWidth.DWord: return GetSplType(0, TypeClass.DWord, "DWord");
                    case OperandWidth.LWord: return GetSplType(0, TypeClass.LWord, "LWord");
                    case OperandWidth.Offset: return GetSplType(0, TypeClass.Pointer, "Pointer");
                    case OperandWidth.Word: return GetSplType(0, TypeClass.Word, "Word");
                    case OperandWidth.None:
                        switch (this.Range)
                        {
                            case OperandRange.Timer: return GetSplType(0, TypeClass.Timer, "Timer");
                            case OperandRange.Counter: return GetSplType(0, TypeClass.Counter, "Counter");
                            default: return GetSplType(0, TypeClass.Void, "");
                        }
                        // Never reached, because every branch of the inner switch returns.
                        break;
                    case OperandWidth.Block:
                        switch (this.Range)
                        {
                            case OperandRange.Fb: return GetSplType(0, TypeClass.Fb, "FB");
                            case OperandRange.Fc: return GetSplType(0, TypeClass.Fc, "FC");
                            case OperandRange.LocOb: return GetSplType(0, TypeClass.Ob, "OB");
                            case OperandRange.Sfb: return GetSplType(0, TypeClass.Sfb, "SFB");
                            case OperandRange.Sfc: return GetSplType(0, TypeClass.Sfc, "SFC");
                            case OperandRange.SdbKeyWord: return GetSplType(0, TypeClass.TypeSdb, "SDB");
                            default: return GetSplType(0, TypeClass.Void, "");
                        }
                        break;
                    default: return GetSplType(0, TypeClass.Void, "");
                }
            }
        }

        /// <summary>
        /// Every call in this class passes 0 as the number.
        /// </summary>
        private static ISplSwType GetSplType(int number, TypeClass type, string name)
        {
            return SplTypes.GetCompatibilityWrapperFactory().CreateType(type, (uint)number, name);
        }

        #endregion

        /// <summary>
        /// This value specifies whether the operand name or types are valid.
        /// This flag is used in case of symbol table or structure accesses.
        /// </summary>
        internal TokenProperty Valid { get; set; } = TokenProperty.Valid;
 
    };
}
