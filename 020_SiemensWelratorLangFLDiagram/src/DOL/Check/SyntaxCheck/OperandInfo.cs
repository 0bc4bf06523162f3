/*
 * Wraps one operand's possible-pin-types result, its ident and an ident-info service for the
 * syntax check. The pin direction is worked out once in the constructor, from the pin and the gate
 * family. Section, type, access modifier and range are looked up through the ident-info service on
 * every read. IsCallBox classifies the gate from its exception rule, and IdentSection passes that
 * flag into the section lookup. PinName, CheckTypeException and Section stay writable so callers
 * can fill them in after construction.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using TypeSystem = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

#endregion

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
	/// <summary>
	/// Information about a used operand.
	/// </summary>
	internal class OperandInfo
	{
		/// <summary>
		/// The constructor.
		/// </summary>
		public OperandInfo(
			IPossiblePinTypesResult possiblePinTypesResult,
			Lang.IdentManager.DOLExternal.Ident.IIdent ident,
			bool isLineInPin,
			bool isOperandInstanceDB,
			IIdentInfo identInfo)
		{
			// Only the pin-types result and the ident-info service are required; ident is stored
			// without a null check, since it applies only to operands.
			if (possiblePinTypesResult == null)
			{
                throw new ArgumentNullException("possiblePinTypesResult");
				
			}
            if (identInfo == null)
            {
                throw new ArgumentNullException("identInfo");
            }

			this.PossiblePinTypesResult = possiblePinTypesResult;

			this.Ident = ident;

			// GetPinDirection reads PossiblePinTypesResult, so that property must be assigned
			// first, as it is above.
			this.PinDirection = GetPinDirection();
			this.IsLineInPin = isLineInPin;

			this.IsOperandInstanceDB = isOperandInstanceDB;

			this.IdentInfo = identInfo;
        }

        /// <summary>
        /// Gets the result of the possible pin types.
        /// </summary>
        public IPossiblePinTypesResult PossiblePinTypesResult
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the ident. Only for operands.
		/// </summary>
		public Lang.IdentManager.DOLExternal.Ident.IIdent Ident
		{
			get;
			private set;
		}

        /// <summary>
        /// True for function calls and interface method calls whatever the block type. Function
        /// block and multi-instance calls count only when BlockType is not Invalid. For example,
        /// CallOfFunctionBlock with BlockType Invalid gives false.
        /// </summary>
        public bool IsCallBox
        {
	        get
	        {
		        return
			        (this.PossiblePinTypesResult.GateException
			         == GateCheckExceptionRule.CallOfFunction)
			        || (((this.PossiblePinTypesResult.GateException == GateCheckExceptionRule.CallOfFunctionBlock)
			             || (this.PossiblePinTypesResult.GateException == GateCheckExceptionRule.CallOfMultiInstance))
			            && (this.PossiblePinTypesResult.BlockType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Invalid))
			        || (this.PossiblePinTypesResult.GateException == GateCheckExceptionRule.CallOfInterfaceMethod);
	        }
        }
        /// <summary>
        /// Sect, e.g InOut
        /// </summary>
		public Section IdentSection
		{
			get
			{
				// Every read repeats the lookup, combining the ident, the plus-target flag, the
				// possible types cast to a type list, and the call-box flag computed on the spot.
				return this.IdentInfo.GetSectionFromIdent(this.Ident, this.PossiblePinTypesResult.IsPlusTarget, (IList<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType>)this.PossiblePinTypesResult.PossibleTypes, IsCallBox);
			}
		}

		/// <summary>
		/// Gets the type of the ident.
		/// </summary>
		public Types.DOLExternal.TypeSystem.TypeClass IdentType
		{
			get
			{
				// The type lookup uses the plus-target flag and the gate exception rule, so the
				// same ident can give a different type class on a different gate.
				return this.IdentInfo.TypeFromIdentForSyntaxCheck(this.Ident, this.PossiblePinTypesResult.IsPlusTarget, this.PossiblePinTypesResult.GateException);
			}
		}

		/// <summary>
		/// Gets the uId of the actual type.
		/// </summary>
		public int ActualUId
		{
			// Passed straight through from the pin-types result, with no lookup.
			get { return this.PossiblePinTypesResult.ActualUid; }
		}

		/// <summary>
		/// Gets the access modifier of a ident. 
		/// </summary>
		public SimpleAccessModifier IdentModifier
		{
			get { return this.IdentInfo.GetAccessModifierFromIdent(this.Ident); }
		}

		/// <summary>
		/// Gets the range of the operand.
		/// </summary>
		public OperandRange IdentRange
		{
			get { return this.IdentInfo.GetOperandRangeFromIdent(this.Ident); }
		}

		/// <summary>
		/// Direction of Pin (In, Out, InOut).
		/// </summary>
		public PinDirection PinDirection
		{
			get;
			private set;
		}

		/// <summary>
		/// The name of the Pin.
		/// </summary>
		public string PinName
		{
			get;
			set;
		}

		/// <summary>
		/// Types of the Operand.
		/// </summary>
		public CheckTypeExceptionRule CheckTypeException
		{
			get;
			set;
		}

        /// <summary>
        /// Value that is in pin
        /// </summary>
        public bool IsLineInPin
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the section.
        /// </summary>
        public Section Section
        {
            get;
            set;
        }

        /// <summary>
	    /// Zeigt an, ob es sich um eine Operand-Instance archiviert in dem Pin handelt.
	    /// </summary>
	    public bool IsOperandInstanceDB
        {
            get;
            private set;
        }

        /// <summary>
        /// Set only by the constructor, which rejects null, so the lookup properties can
        /// dereference it without checks.
        /// </summary>
        private IIdentInfo IdentInfo { get; set; }

		#region Private Methods

		/// <summary>
		/// Starts from the pin's declared direction. The Operand2 pin is always InOut. Otherwise
		/// only ReactiveInOut is resolved from the gate family, and any other declared direction is
		/// returned unchanged.
		/// </summary>
		private PinDirection GetPinDirection()
		{
			PinDirection direction = this.PossiblePinTypesResult.Pin.Dir;
            if (this.PossiblePinTypesResult.Pin.UId.Name == PinNames.Operand2)
            {
                direction = PinDirection.InOut;
            }
            else if (direction == PinDirection.ReactiveInOut)
            {
                switch (this.PossiblePinTypesResult.Gate.Family.Type)
                {
                    case FamilyType.TriggerCoil:
                    case FamilyType.Coil:
                    case FamilyType.CounterCoil:
                    case FamilyType.SuperCoil:
                    case FamilyType.SuperCoilIECTimer:
                    case FamilyType.SuperCoilUnconditional:
                    case FamilyType.BitField:
                        // Within coil-like families, the TP, TON, TOF and TONR timer coils give
                        // InOut while every other gate type gives Out. For example, a TonCoil
                        // gives InOut and a plain coil gives Out.
                        switch (this.PossiblePinTypesResult.Gate.Type)
                        {
                            case DOLPrivate.GateInterface.GateTypeInternal.TpCoil:
                            case DOLPrivate.GateInterface.GateTypeInternal.TonCoil:
                            case DOLPrivate.GateInterface.GateTypeInternal.TofCoil:
                            case DOLPrivate.GateInterface.GateTypeInternal.TonrCoil:
                                direction = PinDirection.InOut;
                                break;

                            default:
                                direction = PinDirection.Out;
                                break;
                        }
                        break;

                    // Contact-like families, return value and OK only read their operand, so the
                    // pin is treated as an input.
                    case FamilyType.TriggerContact:
                    case FamilyType.Contact:
                    case FamilyType.ReturnValue:
                    case FamilyType.OK:
                    case FamilyType.VariantTypeIdContacts:
                    case FamilyType.VariantContactsSingleOperand:
                        direction = PinDirection.In;
                        break;

                    // These families both read and write their operand, so the pin becomes InOut.
                    case FamilyType.FlipFlop:
                    case FamilyType.Timer:
                    case FamilyType.Counter:
                    case FamilyType.TriggerBox:
                    case FamilyType.Inc:
                        direction = PinDirection.InOut;
                        break;

                    case FamilyType.IecTimer:
                    case FamilyType.IecCounter:
                        switch (this.PossiblePinTypesResult.Gate.Type)
                        {
                            // For IEC timers and counters, the reset and PT coils give Out and all
                            // other gate types give InOut.
                            case DOLPrivate.GateInterface.GateTypeInternal.ResetIECTimerCoil:
                            case DOLPrivate.GateInterface.GateTypeInternal.PtCoil:
                                direction = PinDirection.Out;
                                break;

                            default:
                                direction = PinDirection.InOut;
                                break;
                        }
                        break;

                    // Families not listed keep ReactiveInOut as the resulting direction.
                    default:
                        break;
                }
            }

			return direction;
		}

		#endregion
	}
}
