/*
 * Decides whether compiled block code can be renumbered and whether it touches global data, in two
 * ways. Static methods scan a finished statement list, while an instance acts as a Forwarder and
 * inspects each instruction and operand as it is emitted, each override first calling the base
 * member. BeginInstruction records the operator, resets per-instruction state and points
 * RenumberingPossibleAction at either the operand check or DoNothing, which each operand call then
 * invokes. Once renumbering is found impossible the flag never becomes true again, and operand
 * calls also set HasGlobalDbAccess and HasGlobalTagAccess by operand kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CodeGenPlus.DOL;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal class LibraryConformant : Forwarder
    {
        /// <summary>
        /// Operator of the instruction being emitted; the operand check and AddType branch on it.
        /// </summary>
        private PlusOperator m_CurrendFunction;
        /// <summary>
        /// Per-instruction state for OPEN_DB, reset in BeginInstruction: whether a non-zero DB
        /// number was seen, the 1-based operand count and the area byte.
        /// </summary>
        private bool m_DbNrIsGiven;
        private int m_OperandCount;
        private byte m_Area;
        /// <summary>
        /// Either CheckOperandForRenumberingPossible or DoNothing; it starts as DoNothing until the
        /// first instruction begins.
        /// </summary>
        private Action<bool, ulong> RenumberingPossibleAction;
        private bool m_IsRenumberingPossible;

		/// <summary>
		/// Checks whether a statement at hand or a list has internal dependencies that prevent renumbering.
		/// </summary>
		/// <param name="statementList">
		/// Input: list of statements 
		/// A list of statements at default null, in this case check only the object self
		/// </param>
		/// <param name="iecplObject">
		/// input/output: Object to check and also for writing results of the check. Must not be null.
		/// </param>
		/// <returns>
		/// The result of the check <c>true</c> if the code can be renumbered.
		/// </returns>
		public static bool IsCalleeRenumberingPossible(IList<IBaseStatement> statementList, IIECPLObject iecplObject)
		{
			if (iecplObject == null)
			{
				throw new ArgumentNullException("iecplObject");
			}

			// A non-empty code page rules out renumbering before any statement is looked at.
			if (!string.IsNullOrEmpty(iecplObject.CodePage))
			{
				return false;
			}

			// With no statements only the object itself was checked, and it passed.
			if (statementList == null)
			{
				return true;
			}
			foreach (var statement in statementList.OfType<IPlusStatement>())
			{
				switch (statement.Operation)
				{
					case PlusOperator.BE:
					case PlusOperator.BEC:
					case PlusOperator.BEU:
						// A block end whose second operand is a constant prevents renumbering.
						if (statement.Operands[1].Operand is IConstant)
						{
							return false;
						}
						break;
					case PlusOperator.SWITCH_END:
					case PlusOperator.SWITCH_START:
						return false;
					case PlusOperator.L_SP:
						var plusOperand = statement.Operands[0].Operand as IConstant;
						// The && operands bind before ||, so this fails when the first operand is
						// not a constant or its high 16 bits match none of the four values; for
						// example 0x02080010 masks to 0x02080000 and passes.
						if ((plusOperand == null)
								|| ((plusOperand.ConstantValue.DwordVal & 0xFFFF0000) != 0x02000000)
								&& ((plusOperand.ConstantValue.DwordVal & 0xFFFF0000) != 0x02010000)
								&& ((plusOperand.ConstantValue.DwordVal & 0xFFFF0000) != 0x02080000)
								&& ((plusOperand.ConstantValue.DwordVal & 0xFFFF0000) != 0x02180000)
							)
						{
							return false;
						}
						break;
					case PlusOperator.CONVERT:
						// CONVERT is only accepted when its first type is THING or VOID.
						if (statement.Types[0] != TypeClass.THING && statement.Types[0] != TypeClass.VOID)
						{
							return false;
						}
						break;
					case PlusOperator.OPEN_DB:
						// Operand index 3 carries the area byte; in the instance check it is
						// operand number 4, because that check counts from 1.
						var transferBlockNumber = statement.Operands[3].Operand as IConstant;

						if (transferBlockNumber != null)
						{
							if (transferBlockNumber.ConstantValue.ByteValue == (byte)AddressType.AREA_ACTUAL_DB)
							{
								// An actual-DB area skips the remaining checks for this statement.
								continue;
							}
							if ((transferBlockNumber.ConstantValue.ByteValue != (byte)AddressType.IEC_TIMER)
								&& (transferBlockNumber.ConstantValue.ByteValue != (byte)AddressType.AREA_DI)
								&& (transferBlockNumber.ConstantValue.ByteValue != (byte)AddressType.AREA_INSTANCE))
							{
								// For areas other than timer, DI and instance, a constant operand
								// at index 4 prevents renumbering.
								if (statement.Operands[4].Operand is IConstant)
								{
									return false;
								}
								break;
							}
						}

						var opSlotNumber = statement.Operands[2].Operand as IConstant;
						// A constant non-zero slot number at index 2 prevents renumbering; a
						// non-constant slot number is accepted.
						if ((opSlotNumber != null) && (opSlotNumber.ConstantValue.S7IntVal != 0))
						{
							return false;
						}
						break;
				}
			}
			return true;
		}

		public static bool HasExternalDependencies(IList<IBaseStatement> statementList, out bool hasGlobalDBAccess, out bool hasGlobalTagAccess)
		{
			// Both flags start false, so a null list yields false with both flags cleared.
			hasGlobalDBAccess = false;
			hasGlobalTagAccess = false;

			if (statementList == null)
			{
				return false;
			}
			foreach (var statement in statementList.OfType<IPlusStatement>())
			{
				if (statement.Operands != null)
				{
					// The foreach casts each operand to IIdent and throws if an operand is of
					// another type.
					foreach (IIdent operand in statement.Operands.Select(operand => operand.Operand))
					{
						if (operand is IDBBlock || operand is IGlobalAccess || operand is IAddress)
						{
							hasGlobalDBAccess = true;
						}

						var memoryIdent = operand as ISimpleAccess;
						if (memoryIdent != null)
						{
							// Only simple accesses in these ranges count as tag access; other
							// simple accesses skip the native check below.
							if (memoryIdent.Range == OperandRange.DBGLOBAL ||
								memoryIdent.Range == OperandRange.INST ||
								memoryIdent.Range == OperandRange.INST_ACCESS ||
								memoryIdent.Range == OperandRange.INSTDB ||
								memoryIdent.Range == OperandRange.UDT)
							{
								hasGlobalTagAccess = true;
							}
						}
						else
						{
							var nativeIdent = ((operand as INativeIdent));
							if (nativeIdent != null)
							{
								if ((nativeIdent.Location == Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location.DB_REGISTER))
								{
									hasGlobalTagAccess = true;
								}
							}
						}
					}
					// Checked after each statement, so scanning stops once both flags are set.
					if (hasGlobalDBAccess && hasGlobalTagAccess)
					{
						break;
					}
				}
			}

			return hasGlobalDBAccess || hasGlobalTagAccess;
		}

		public bool HasGlobalDbAccess { get; private set; }
		public bool HasGlobalTagAccess { get; private set; }

		public bool IsRenumberingPossible(string codePage)
		{
			// A non-empty code page clears the flag for good, since nothing sets it back to true.
			if (!string.IsNullOrEmpty(codePage))
			{
				m_IsRenumberingPossible = false;
			}
            return m_IsRenumberingPossible;
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Parameter output is validated.")]
        public LibraryConformant(IMC7plusExchange2 output)
            : base(output)
        {
            if (output == null) throw new ArgumentNullException("output");
            
            // Starts optimistic; instruction and operand calls can only turn it false.
            m_IsRenumberingPossible = true;
            HasGlobalDbAccess = false;
            HasGlobalTagAccess = false;
            RenumberingPossibleAction = DoNothing;
        }

        public override void AddDirectNative(int uid, Scope scope, Location location, uint nr)
        {
            base.AddDirectNative(uid, scope, location, nr);
            // This calls the check directly rather than through RenumberingPossibleAction, so
            // native operands are counted and checked even while the action is DoNothing.
            CheckOperandForRenumberingPossible(false, 0);
            if (location == Location.DB_REGISTER)
            {
                HasGlobalTagAccess = true;
            }
        }

        public override void AddDirectArea(int uid, Area area, uint offset)
        {
            base.AddDirectArea(uid, area, offset);
            // Direct area operands count as non-constant.
            RenumberingPossibleAction(false, 0);
            if ((area == Area.AREA_DI) || (area == Area.AREA_INSTANCE) || (area == Area.AREA_PA) || (area == Area.AREA_Q) || (area == Area.AREA_TEMP))
            {
                HasGlobalTagAccess = true;
            }
        }

        public override void AddDirectDB(int uid, Area area, int dbNr, uint offset)
        {
            base.AddDirectDB(uid, area, dbNr, offset);
            RenumberingPossibleAction(false, 0);
            HasGlobalDbAccess = true;
        }

        public override void AddImmediate(int uid, PlusType type, ulong constant)
        {
            base.AddImmediate(uid, type, constant);
            // The immediate value is passed on so the L_SP and OPEN_DB checks can inspect it.
            RenumberingPossibleAction(true, constant);
            if (type == PlusType.NT_UDINT)
            {
                HasGlobalDbAccess = true;
            }
        }

        public override void AddImmediateLong(int uid, PlusType type, byte[] bytes)
        {
            base.AddImmediateLong(uid, type, bytes);
            // Counted as a constant, but the bytes are not passed on; an L_SP first operand given
            // this way reaches the check as 0, whose masked value 0 matches none of the accepted
            // values and disables renumbering.
            RenumberingPossibleAction(true, 0);
            if (type == PlusType.NT_TIMER)
            {
                HasGlobalDbAccess = true;
            }
        }

        public override void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, Scope slotScope, Location slotLocation, uint slotNr)
        {
            base.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, slotScope, slotLocation, slotNr);
            // Indirect operands count as non-constant.
            RenumberingPossibleAction(false, 0);
        }

        public override void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, uint offset)
        {
            base.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, offset);
            RenumberingPossibleAction(false, 0);
        }

        public override void AddType(PlusType type)
        {
            base.AddType(type);
            // During CONVERT any type other than signed or unsigned disables renumbering.
            if ((m_CurrendFunction == PlusOperator.CONVERT) && (type != PlusType.NT_SIGNED) && (type != PlusType.NT_UNSIGNED))
            {
                m_IsRenumberingPossible = false;
                RenumberingPossibleAction = DoNothing;
            }
        }

        public override void BeginInstruction(int uid, PlusOperator plusOperator, PlusCondition condition, bool condFlag, bool enoFlag, bool stwFlag, bool writeFlag, bool noIntFlag, bool negatedFlag)
        {
            base.BeginInstruction(uid, plusOperator, condition, condFlag, enoFlag, stwFlag, writeFlag, noIntFlag, negatedFlag);

            // Once renumbering is impossible, operands are no longer checked and m_CurrendFunction
            // keeps its previous value.
            if (!m_IsRenumberingPossible)
            {
                RenumberingPossibleAction = DoNothing;
                return;
            }

            m_CurrendFunction = plusOperator;
            switch (m_CurrendFunction)
            {
                case PlusOperator.SWITCH_START:
                case PlusOperator.SWITCH_END:
                    // Switch instructions disable renumbering outright.
                    m_IsRenumberingPossible = false;
                    RenumberingPossibleAction = DoNothing;
                    return;
                default:
                    RenumberingPossibleAction = CheckOperandForRenumberingPossible;
                    m_DbNrIsGiven = false;
                    m_OperandCount = 0;
                    m_Area = 0;
					return;
			}
		}

		private void DoNothing(bool fromConst, ulong constant)
		{
			// do nothing
		}

		private void CheckOperandForRenumberingPossible(bool fromConst, ulong constant)
		{
			// Incremented before the switch, so the first operand of an instruction is number 1.
			m_OperandCount++;
			switch(m_CurrendFunction)
			{
				case PlusOperator.BE:
				case PlusOperator.BEC:
				case PlusOperator.BEU:
					if(fromConst && (m_OperandCount == 2))
					{
						m_IsRenumberingPossible = false;
					}
					break;

				case PlusOperator.L_SP:
					if(m_OperandCount == 1)
					{
						// The cast keeps the low 32 bits; for example 0x02180004 masks to
						// 0x02180000 and passes, while 0x03000000 fails.
						switch((uint)constant & 0xffff0000)
                        {
                            case 0x02000000:
                            case 0x02010000:
                            case 0x02080000:
                            case 0x02180000:
                                break;

                            default:
                                m_IsRenumberingPossible = false;
                                break;
                        }
					}
					break;

				case PlusOperator.OPEN_DB:
                    switch(m_OperandCount)
                    {
                        case 3:
							// Only the low 16 bits are tested; a constant of 0x10000 becomes
							// (short)0 and does not count as a DB number.
							if(fromConst && (short)constant != 0)
                            {
                                m_DbNrIsGiven = true;
                            }
                            break;

                        case 4:
                            // A non-constant operand passes 0, so area 0 means the area was not
                            // given as a constant.
                            m_Area = (byte)constant;
                            break;

                        case 5:
                            switch(m_Area)
                            {
                                case (byte)AddressType.AREA_ACTUAL_DB:
                                    break;
                                
                                case 0:
                                case (byte)AddressType.IEC_TIMER:
                                case (byte)AddressType.AREA_DI:
                                case (byte)AddressType.AREA_INSTANCE:
                                    // For these areas a DB number given as a constant earlier
                                    // disables renumbering.
                                    if(m_DbNrIsGiven)
                                    {
                                        m_IsRenumberingPossible = false;
                                    }
                                    break;

                                default:     
                                    // For any other area, a constant fifth operand disables
                                    // renumbering.
                                    if(fromConst)
                                    {
                                        m_IsRenumberingPossible = false;
                                    }
                                    break;
                            }
                            break;
                    }
					break;
			}
		}
    }
}
