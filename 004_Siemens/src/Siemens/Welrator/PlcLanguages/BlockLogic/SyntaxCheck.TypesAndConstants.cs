using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Linq;
using RadixFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// New implementation of a pure syntax check logic based on a grammatical parser.
	/// </summary>
	public partial class SyntaxCheck : ISyntaxCheck, IDisposable, ISyntaxCheckInternal, IDlc, ISyntaxCheckParserSupplier
	{
		/// <summary>
		/// Returns the types that match the given type expression for "Any" types.
		/// </summary>
		/// <param name="expectedType">
		/// The <see cref="TypeClass"/> that represents the conceptual type expression.
		/// </param>
		/// <returns>
		/// The list of instances that implement the <see cref="ISplSwType"/> interface.
		/// </returns>
		public ISplSwType[] GetTypesForAny(TypeClass expectedType)
		{
			List<ISplSwType> types;
			if (IECPLObject.PLC.IsClassicPLC)
			{
				// The static arrays are copied into a new list, so the additions below never
				// change them.
				types = new List<ISplSwType>(s_TypesForAnyS7300400);
				if (expectedType == TypeClass.AnySimatic)
				{
					// Counter and Timer are offered only on classic PLCs and only for AnySimatic.
					types.Add(GetSplType(0, TypeClass.Counter, "Counter"));
					types.Add(GetSplType(0, TypeClass.Timer, "Timer"));
				}
			}
			else
			{
				if ((IECPLObject.PLC.PlcScope == PlcScope.plc1200))
				{
					types = new List<ISplSwType>(s_TypesForAnyS71200);
					// WChar and WString need a 1200 of version 4.1 or later; the 64-bit types also
					// need failsafe or library writer mode.
					if (Compiler.IdentInfo.CheckIsPLC1200Version41OrLater(IECPLObject))
					{
						types.Add(GetSplType(0, TypeClass.WChar, "WChar"));
						types.Add(GetSplType(0, TypeClass.WString, "WString"));

						if (IsCodedFailsafeBlockOrLibWriterMode)
						{
							types.Add(GetSplType(0, TypeClass.LInt, "LInt"));
							types.Add(GetSplType(0, TypeClass.ULInt, "ULInt"));
							types.Add(GetSplType(0, TypeClass.LWord, "LWord"));
						}
					}
				}
				else if (IECPLObject.PLC.PlcScope == PlcScope.plc1200G2)
				{
					types = new List<ISplSwType>(s_TypesForAnyS71200G2);
				}
				else
				{
					types = new List<ISplSwType>(s_TypesForAnyS71500);
				}
				// Applies to every non-classic family, including both 1200 variants, but only in
				// failsafe or library writer mode.
				if (IsCodedFailsafeBlockOrLibWriterMode)
				{
					types.Add(GetSplType(0, TypeClass.FbtRef, "FBTRef"));
					types.Add(GetSplType(0, TypeClass.VRef, "VRef"));
				}
			}
			// The requested type itself is appended last, for every family.
			if (expectedType == TypeClass.AnySimatic)
			{
				types.Add(GetSplType(0, TypeClass.AnySimatic, "Any"));
			}
			else if (expectedType == TypeClass.Pointer)
			{
				types.Add(GetSplType(0, TypeClass.Pointer, "Pointer"));
			}
			return types.ToArray();
		}

		/// <summary>
		/// Returns the types that match the formal side for a <see cref="IUserDefinedOperandType">block pin.</see>
		/// </summary>
		/// <returns>
		/// The list of instances that implement the <see cref="ISplSwType"/> interface.
		/// </returns>
		public ISplSwType[] GetTypesForParameter()
		{
			// Starts from the Variant types with no conditions, then adds the parameter-only
			// types.
			List<ISplSwType> types = new List<ISplSwType>(GetTypesForVariant(new List<DataTypeConditions>()));
			// Timer, Counter and block types are offered only for plc1500 scope.
			if (IECPLObject.PLC.PlcScope == PlcScope.plc1500)
			{
				types.Add(GetSplType(0, TypeClass.Timer, "Timer"));
				types.Add(GetSplType(0, TypeClass.Counter, "Counter"));
				types.Add(GetSplType(0, TypeClass.Block_FC, "Block_FC"));
				types.Add(GetSplType(0, TypeClass.Block_FB, "Block_FB"));
			}
			types.Add(GetSplType(0, TypeClass.Multi_FB, "Multi_FB"));
			types.Add(GetSplType(0, TypeClass.Multi_FBT, "Multi_FBT"));
			types.Add(GetSplType(0, TypeClass.Multi_SFB, "Multi_SFB"));
			types.Add(GetSplType(0, TypeClass.Multi_UDT, "Multi_UDT"));
            types.Add(GetSplType(0, TypeClass.Multi_SDT, "Multi_SDT"));
            types.Add(GetSplType(0, TypeClass.Pointer, "Pointer"));
			types.Add(GetSplType(0, TypeClass.INSTANCE, "INSTANCE"));
			types.Add(GetSplType(0, TypeClass.VRef, "VRef"));
			types.Add(GetSplType(0, TypeClass.FbtRef, "FBTRef"));
			types.Add(GetSplType(0, TypeClass.VAREF, "VAREF"));
			types.Add(GetSplType(0, TypeClass.ARRAYDBHEADER, "ArrayDBHeader"));
			types.Add(GetSplType(0, TypeClass.GENERALDBHEADER, "GeneralDBHeader"));
			types.Add(GetSplType(0, TypeClass.DBHEADER, "DBHeader"));
			return types.ToArray();
		}

		/// <summary>
		/// Returns the types that match the specified operand for a MOVE instruction. Use ANY*, Variant* in the formal side for <paramref name="pinDir"/> setting.
		/// </summary>
		/// <param name="isPlusTarget">
		/// <c>true</c> when the block is a downward-block; otherwise <c>false</c>. This property will be set by the compiler.
		/// </param>
		/// <param name="pinDir">
		/// Pin's direction
		/// </param>
		/// <param name="gateException">
		/// The exception rule to be check when the instance is read from gate.
		/// </param>
		/// <returns>
		/// The list of instances that implement the <see cref="ISplSwType"/> interface.
		/// </returns>
		public ISplSwType[] GetMoveTypes(bool isPlusTarget, PinDirection pinDir, GateCheckExceptionRule gateException)
		{
			// NotImportant means the list is returned without filtering by the actual type.
			return GetMoveTypes(isPlusTarget, pinDir, TypeClass.NotImportant, gateException);
		}

		/// <summary>
		/// Returns the types that match the specified operand for a MOVE instruction. Use ANY*, Variant* in the formal side for <paramref name="pinDir"/> setting.
		/// </summary>
		/// <param name="isPlusTarget">
		/// <c>true</c> when the block is a downward-block; otherwise <c>false</c>. This property will be set by the compiler.
		/// </param>
		/// <param name="pinDir">
		/// Pin's direction
		/// </param>
		/// <param name="opType">
		/// The type in the actual pin. Use <see cref="TypeClass.NotImportant"/> as the value doesn't matter (i.e. the current job is the 1st pass - translation). 
		/// </param>
		/// <param name="gateException">
		/// The exception rule to be check when the instance is read from gate.
		/// </param>
		/// <returns>
		/// The list of instances that implement the <see cref="ISplSwType"/> interface.
		/// </returns>
		public ISplSwType[] GetMoveTypes(bool isPlusTarget, PinDirection pinDir, TypeClass opType, GateCheckExceptionRule gateException)
		{
            ISplSwType[] typeList = GetTypesForMove(gateException, pinDir);

			// When the actual type is known, the result is either the full list or empty; it is
			// never narrowed to the matching entry.
			if (opType != TypeClass.NotImportant)
			{
				List<ISplSwType> usableList = new List<ISplSwType>(typeList);
				if (!usableList.Contains(GetSplType(0, opType, Convert.ToString(opType))))
					return new ISplSwType[0];
			}
			return typeList;
		}

		/// <summary>
		/// Implement method <see cref="ISyntaxCheckParserSupplier.GetParser(ICompileUnit, Mnemonic)"/>.
		/// </summary>
		/// <param name="compileUnit"> See <see cref="ICompileUnit"/>.</param>
		/// <param name="mnemonic">See <see cref="Mnemonic"/>.</param>
		/// <returns>See <see cref="IParserInternal"/>.</returns>
		IParserInternal ISyntaxCheckParserSupplier.GetParser(ICompileUnit compileUnit, Mnemonic mnemonic)
		{
			return GetParser(compileUnit, mnemonic, null);
		}

		/// <summary>
		/// Implement method <see cref="ISyntaxCheckParserSupplier.GetParser(ICompileUnit, Mnemonic, IUIdProvider)"/>.
		/// </summary>
		/// <param name="compileUnit"> See <see cref="ICompileUnit"/>.</param>
		/// <param name="mnemonic">See <see cref="Mnemonic"/>.</param>
		/// <param name="uidProvider">See <see cref="IUIdProvider"/>.</param>
		/// <returns>See <see cref="IParserInternal"/>.</returns>
		IParserInternal ISyntaxCheckParserSupplier.GetParser(ICompileUnit compileUnit, Mnemonic mnemonic, IUIdProvider uidProvider)
		{
			return GetParser(compileUnit, mnemonic, uidProvider);
		}

		/// <summary>
		/// Implement method <see cref="ISyntaxCheckParserSupplier.GetInitValueParser(ICompileUnit)"/>.
		/// </summary>
		/// <param name="compileUnit"> See <see cref="ICompileUnit"/>.</param>
		/// <returns>See <see cref="IParserInternal"/>.</returns>
		IParserInternal ISyntaxCheckParserSupplier.GetInitValueParser(ICompileUnit compileUnit)
		{
			return (this as ISyntaxCheckParserSupplier).GetInitValueParser(compileUnit, null);
		}

		/// <summary>
		/// Implement method <see cref="ISyntaxCheckParserSupplier.GetInitValueParser(ICompileUnit, IUIdProvider)"/>, 
		/// </summary>
		/// <param name="compileUnit"> See <see cref="ICompileUnit"/>.</param>
		/// <param name="uidProvider">See <see cref="IUIdProvider"/>.</param>
		/// <returns>See <see cref="IParserInternal"/>.</returns>
		IParserInternal ISyntaxCheckParserSupplier.GetInitValueParser(ICompileUnit compileUnit, IUIdProvider uidProvider)
		{
			// The parser follows the current mnemonic; its settings are overwritten on each call,
			// so it always reflects the latest compile unit and uid provider.
			Parser parser = GetInitialValueParserInstance(GetCurrentMnemonic());
			parser.IdentManager = IdentManager;
			parser.FeedbackContext = FeedbackContext;

			// The logger's feedback context is set before its ErrorDisplayStrategy is handed to
			// the parser.
			m_ErrorLogger.FeedbackContext = FeedbackContext;
			parser.CompileUnit           = compileUnit;
			parser.UIdProvider           = uidProvider;
			parser.ErrorDisplayStrategy  = m_ErrorLogger.ErrorDisplayStrategy;

            parser.WorkingContext = WorkingContext;

			return parser;
		}

		/// <summary>
		/// Gets current mnemonic mode.
		/// </summary>
		/// <returns>
		/// the mnemonic mode which is consistent with the working context.
		/// </returns>
		protected Mnemonic GetCurrentMnemonic()
		{
			return WorkingContext.GetCurrentMnemonic();
		}

		/// <summary>
		///  Gets the initial value parser instance.
		/// </summary>
		/// <param name="mnemonic">
		/// Input may consist of <see cref="Mnemonic.German"/> or <see cref="Mnemonic.International"/>.
		/// </param>
		/// <returns></returns>
		private Parser GetInitialValueParserInstance(Mnemonic mnemonic)
		{
			// Any mnemonic other than German gets the international parser.
			if (mnemonic == Mnemonic.German)
				return InitValueParserGer;
			return InitValueParserInt;
		}

		/// <summary>
		/// Check whether its dedicated initial value conforms to the constant value accepted by "expectedType".
		/// The Mnemonic properties of working context instances will be considered for String/WString.
		/// Error(s) raised by this method will be logged by using the currently configured logger.
		/// </summary>
		/// <param name="initInfo">An instance representing dedicated initial value. Notes: Won't check this parameter if it's a constant address. </param>
		/// <param name="expectedType">specify the pin's type or instruction's type etc. </param>
		/// <param name="stringLength">the String[n]'s length. </param>
		/// <returns>False, if <paramref name="initInfo"/> and <paramref name="expectedType"/> are incompatible; otherwise True. </returns>
		/// <exception cref="ArgumentNullException">It is thrown when <paramref name="initInfo"/> has not been initialized. </exception>
		public bool CheckConstant(IInitInfo initInfo, TypeClass expectedType, int stringLength)
		{
			if (initInfo == null)
				throw new ArgumentNullException("initInfo");

			ErrorInfo errorInfo;
			// uid 0 is used as owner; the errorInfo produced is not used in this overload.
			return CheckConstant(0 /* all errors by all arguments we need the program_block_end uid 0 e.x. VariantPvoidPvoid.brivobex */,
								 initInfo, expectedType, stringLength, out errorInfo);
		}


		/// <summary>
		/// Overloaded method. This method is designed to be used without Mnemonic problem(whether String is legal).
		/// </summary>
		/// <param name="initInfo"></param>
		/// <param name="expectedType"></param>
		/// <returns></returns>
		public bool CheckConstant(IInitInfo initInfo, TypeClass expectedType)
		{
			if (initInfo == null)
				throw new ArgumentNullException("initInfo");

			//a DB_ANY target accepts a data block constant
			if ((expectedType == TypeClass.DbAny) && (initInfo.DataType == TypeClass.Block_DB))
				return true;

			ErrorInfo errorInfo;
			return CheckConstant(0 /* all errors by all arguments we need the program_block_end uid 0 e.x. VariantPvoidPvoid.brivobex */,
								 initInfo, expectedType, out errorInfo);
		}

		/// <summary>
		/// "Context sensitive" version of <see cref="CheckConstant(IInitInfo, TypeClass, int)"/>, allows you to use context sensitive error logging.
		/// Though errors are reported through <paramref name="errorInfo"/> output parameter and also will NOT be logged by using the currently configured logger here.
		/// </summary>
		/// <param name="initInfo">An instance representing dedicated initial value. Notes: Won't check this parameter if it's a constant address. </param>
		/// <param name="expectedType">specify the pin's type or instruction's type etc. </param>
		/// <param name="stringLength">the String[n]'s length. </param>
		/// <param name="uid">UID of the program_block_end, which is the owner of the <paramref name="errorInfo"/>. </param>
		/// <param name="errorInfo">error information which will be updated by this method. </param>
		/// <returns>False, if <paramref name="initInfo"/> and <paramref name="expectedType"/> are incompatible; otherwise True. </returns>
		public bool CheckConstant(int uid, IInitInfo initInfo, TypeClass expectedType, int stringLength, out ErrorInfo errorInfo)
		{
			if (initInfo == null)
				throw new ArgumentNullException("initInfo");

			// The length rule applies only when given and expected type are the same string kind;
			// String into WString and similar pairs fall through to the general check.
			if ((expectedType == TypeClass.String) && (initInfo.DataType == TypeClass.String) ||
				(expectedType == TypeClass.WString) && (initInfo.DataType == TypeClass.WString))
			{
				int constantStringLength = IdentInfo.GetConstantStringLength(initInfo);
				// Equal length is accepted, e.g. 'abc' (3) fits String[3] but not String[2].
				if (constantStringLength <= stringLength)
				{
					//Test whether there is an error in input string literal (invalid UTF8 sequence) 
					//because during parsing it could not be precisely analyzed with keeping it correct in the parse tree
					if (initInfo.StrEncodingFailed)
					{
						errorInfo = new ErrorInfo(uid, BlockLogicError.StringConstantWithIllegalCharacters, new object[] { initInfo.ValueString });
						return false;
					}

					// Returns true with a non-default errorInfo: the constant is accepted, but the
					// caller still receives the Unicode character error.
					if (initInfo.HasInvalidChar)
					{
						errorInfo = new ErrorInfo(uid, BlockLogicError.ConstantMustBeOfTheSpecifiedDataTypeWithUnicodeChar, new object[] { initInfo.ValueString });
					}
					else
					{
						errorInfo = default(ErrorInfo);
					}
					return true;
				}
				else
				{
					// The arguments are the constant's length, its type name and the target
					// length, in that order.
					errorInfo = new ErrorInfo(uid, BlockLogicError.TargetTypeCanNotAcceptsConstantWithStringLength,
											  new object[] { constantStringLength.ToString(), initInfo.DataType.ToString(), stringLength.ToString() });
					return false;
				}
			}

			//a DB_ANY target accepts a data block constant
			if ((expectedType == TypeClass.DbAny) && (initInfo.DataType == TypeClass.Block_DB))
			{
				errorInfo = default(ErrorInfo);
				return true;
			}

			// All other combinations go through the general check with a single expected type.
			return CheckConstant(uid, initInfo, expectedType, out errorInfo);
		}


		/// <summary>
		/// "Context sensitive" version of CheckConstant(), allows you to use context sensitive error logging.
		/// Though errors are reported through <paramref name="errorInfo"/> output parameter and also will NOT be logged by using the currently configured logger here.
		/// </summary>
		/// <param name="uid">UID of the program_block_end, which is the owner of the <paramref name="errorInfo"/>. </param>
		/// <param name="initInfo">An instance representing dedicated initial value. Notes: Won't check this parameter if it's a constant address. </param>
		/// <param name="expectedType">specify the pin's type or instruction's type etc. </param>
		/// <param name="errorInfo">error information which will be updated by this method. </param>
		/// <returns>False, if <paramref name="initInfo"/> and <paramref name="expectedType"/> are incompatible; otherwise True. </returns>
		public bool CheckConstant(int uid, IInitInfo initInfo, TypeClass expectedType, out ErrorInfo errorInfo)
		{
			if (initInfo == null)
				throw new ArgumentNullException("initInfo");

			return CheckConstant(uid, initInfo, new TypeClass [] { expectedType }, false, out errorInfo);
		}

		/// <summary>
		/// "Context sensitive" version of <see cref="CheckConstant(IInitInfo, TypeClass, int)"/>, allows you to use context sensitive error logging.
		/// Though errors are reported through <paramref name="errorInfo"/> output parameter and also will NOT be logged by using the currently configured logger here.
		/// </summary>
		/// <param name="uid">UID of the program_block_end, which is the owner of the <paramref name="errorInfo"/>. </param>
		/// <param name="initInfo">An instance representing dedicated initial value. Notes: Won't check this parameter if it's a constant address. </param>
		/// <param name="expectedTypeArray">specify the pin's type or instruction's type etc. </param>
		/// <param name="checkTimeOnIECTimer">when checking time constant on IEC timer the value needs to check as int, so this switch while be set to true.</param>
		/// <param name="errorInfo">error information which will be updated by this method. </param>
		/// <returns>False, if <paramref name="initInfo"/> and <paramref name="expectedTypeArray"/> are incompatible; otherwise True. </returns>
		public bool CheckConstant(int uid, IInitInfo initInfo, TypeClass[] expectedTypeArray, 
			bool checkTimeOnIECTimer,
			out ErrorInfo errorInfo)
		{
			bool isTypeCheckOk = false;
			errorInfo = default(ErrorInfo);

			OperandWidth defStringLen = OperandWidth.noDefine;

			double initValue = 0;

			ulong initValueULong = 0;
			long initValueLong = 0;

			// Unlike the other overloads, a null initInfo is reported through errorInfo and gives
			// false instead of an exception.
			if (initInfo == null)
			{
				errorInfo = new ErrorInfo(uid, BlockLogicError.NameRelatedErrorEg3Parameters,
				                          new object[] {String.Empty});
				return false;
			}

			
			if ((initInfo.DataType == TypeClass.Unknown) ||
				 (initInfo.DataType == TypeClass.NotImportant))
			{
				errorInfo = new ErrorInfo(uid, BlockLogicError.NameRelatedErrorEg3Parameters,
				                          new object[] {initInfo.ValueString});
				return false;
			}

			//error if the value of the initInfo is from the ListOfValues..
			if (initInfo.Next != null)
			{
				errorInfo = new ErrorInfo(uid, BlockLogicError.NameRelatedErrorEg3Parameters,
				                          new object[] {initInfo.Next.ValueString});
				return false;
			}

			// Checked after the initInfo checks, so a null or list-valued initInfo returns false
			// before a null array can throw.
			if (expectedTypeArray == null)
				throw new ArgumentNullException("expectedTypeArray", "Formal side types - TypeClass[]");

			// make a copy OPs.
			var givenBaseType = initInfo.DataType;

         	// sourceDataType keeps the original hardware type for error messages and the value
         	// check, while givenBaseType may be mapped to its base type below.
         	var sourceDataType = givenBaseType;

			// Obtain HW Type and convert it into base type.
			if (HWOperandTypeMapping.IsAlarmType(givenBaseType))
			{
				initValue = initInfo.DwordVal;
				isTypeCheckOk = true;
			}
			else if (HWOperandTypeMapping.IsHWOperandType(givenBaseType))
			{
				givenBaseType = HWOperandTypeMapping.HWTypeToBaseType(initInfo.DataType);
			}

			var initFormat = initInfo.ConstantFormat;

			// for safety purpose...
			if (initFormat == Format.NotImportant)
			{
				initFormat = ParserInitInfo.ValueFormatter.GetDefaultFormat(givenBaseType);
			}

			var isString = false;

			// Types without a case leave initValue at 0 and, unless they are alarm types,
			// isTypeCheckOk false.
			switch (givenBaseType)
			{
				case TypeClass.Byte:
				case TypeClass.Char:
					initValue = initInfo.ByteValue;
					isTypeCheckOk = true;
					break;
				case TypeClass.SInt:
					// The byte is reinterpreted as signed, e.g. 0xFF gives -1.
					initValue = (sbyte) initInfo.ByteValue;
					isTypeCheckOk = true;
					break;
				case TypeClass.Int:
					initValue = initInfo.S7IntVal;
					isTypeCheckOk = true;
					break;
				case TypeClass.Word:
				case TypeClass.S5Time:
				case TypeClass.WChar:
				case TypeClass.Counter:
				case TypeClass.Timer:
					initValue = initInfo.WordVal;
					isTypeCheckOk = true;
					break;
				case TypeClass.DInt:
				case TypeClass.Time:
					initValue = initInfo.DintVal;
					isTypeCheckOk = true;
					break;
				case TypeClass.DWord:
					initValue = initInfo.DwordVal;
					isTypeCheckOk = true;
					break;
				// All three unsigned types are read through the same 32-bit accessor.
				case TypeClass.USInt:
				case TypeClass.UInt:
				case TypeClass.UDInt:
					initValue = initInfo.UDintVal;
					isTypeCheckOk = true;
					break;
				case TypeClass.LWord:
					// Also kept as ulong because a double cannot hold every 64-bit value; for
					// example 2^53 + 1 rounds to 2^53 as a double.
					initValue = initInfo.Value64;

					initValueULong = initInfo.Value64;
					isTypeCheckOk = true;
					break;
				case TypeClass.LInt:
				case TypeClass.LTime:
					//for LInt and LTime we need to check the value again expected type, 
					//to raise the error code 4503 or 4515 instead of 4537
					initValue = initInfo.LIntVal;
					initValueLong = initInfo.LIntVal;
					isTypeCheckOk = true;
					break;
				case TypeClass.ULInt:
				case TypeClass.LTod:
					initValue = initInfo.ULIntVal;
					initValueULong = initInfo.ULIntVal;
					isTypeCheckOk = true;
					break;
				case TypeClass.Real:
				case TypeClass.LReal:
					initValue = initInfo.LRealVal;
					isTypeCheckOk = true;
					break;
				case TypeClass.String:
				case TypeClass.WString:
					// A null StringVal leaves isTypeCheckOk false.
					if (initInfo.StringVal != null)
					{
						// Values of at least two elements are measured by character count;
						// anything shorter is accepted without a fixed width.
						if (2 <= initInfo.StringVal.Length)
						{
							int charLen = IdentInfo.GetConstantStringLength(initInfo);

							// Only an empty literal sets isString, which is used later just to
							// shape the error message.
							if (charLen == 0)
							{
								//specialpath, if source is an empty string, target can only be byte, sint, usint,
								//char, string[n] where n >= 1
								isTypeCheckOk = true;
								isString = true;
							}

							// 1 char - only for char or string[1]
							if (charLen == 1)
							{
								initValue = initInfo.StringVal[2 /* the first 2 bytes are len */];
								isTypeCheckOk = true;
								defStringLen = OperandWidth.oneBy16;
							}
							else if (charLen == 2)
							{
								isTypeCheckOk = true;
								defStringLen = OperandWidth.twoBy16;
							}
							else if (charLen == 4)
							{
								isTypeCheckOk = true;
								defStringLen = OperandWidth.fourBy16;
							}
							else if (charLen == 8)
							{
								isTypeCheckOk = true;
								defStringLen = OperandWidth.eightBy16;
							}
						}
						else //string constant 
						{
							isTypeCheckOk = true;
							//accepts all constant...'abc' to string[3] and etc...
							defStringLen = OperandWidth.noDefine;
						}
					}
					break;
			}

			// only IEC timer
			if (checkTimeOnIECTimer && initValueLong == 0 && initValue != 0.0)
            {
                initValueLong = (long)initValue; //parser has already checked overflow
            }
            bool typeExist = false;
			// The first candidate that accepts the constant wins, so the order of
			// expectedTypeArray decides which type is matched and which error is left over when
			// none fits.
			for (var techOpsIndex = 0; techOpsIndex < expectedTypeArray.Length; techOpsIndex++)
			{
				var expectedBaseType = expectedTypeArray[techOpsIndex];

				// Obtain base type from IO Type.
				if (!HWOperandTypeMapping.IsAlarmType(expectedBaseType) && HWOperandTypeMapping.IsHWOperandType(expectedBaseType))
				{
					expectedBaseType = HWOperandTypeMapping.HWTypeToBaseType(expectedBaseType);
				}


                // NotImportant is reported as ambiguous only when it is the sole expected type;
                // inside a longer array it is passed on to the value check like any other type.
                if (expectedBaseType == TypeClass.NotImportant && expectedTypeArray.Length == 1)
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.ConstantValueUsedWithAmbiguousExpDataType, new object[]{ });
                    break;
                }

                if (CheckConstantValue(uid, initValue,
									   initValueLong,
									   initValueULong,
									   isTypeCheckOk,
									   expectedBaseType,
									   givenBaseType,
									   defStringLen,
									   initFormat,
									   checkTimeOnIECTimer,
									   initInfo.NullPointer,
									   sourceDataType,
									   expectedTypeArray[techOpsIndex],
									   out errorInfo))
				{
					// A constant marked KeepRadix must match the expected base type exactly, with
					// DWord into StructuredByteIoField as the one exception; on a mismatch the
					// loop goes on to the next candidate, carrying the CrossTypeChecking error.
					if (((initInfo.ConstantFormatFlags & RadixFlags.KeepRadix) != 0) &&
					   (givenBaseType != expectedBaseType) &&
					   !(givenBaseType == TypeClass.DWord && expectedBaseType == TypeClass.StructuredByteIoField))
					{
						//Do not accepts Keep Radix operand constants incompatible type data source... BYTE#16#5 -> @1000.%q5 (KeepRadix)
						errorInfo = new ErrorInfo(uid, BlockLogicError.CrossTypeChecking, new object[] { sourceDataType, expectedTypeArray[techOpsIndex] });
					}
					else
					{
						errorInfo = default(ErrorInfo);
						typeExist = true;
						break;
					}
				}

                // A value of exactly the right type that is out of range ends the search, so no
                // other candidate type is tried; with a single expected type the PinOutOfRange
                // error is what the caller gets.
                if (expectedBaseType == givenBaseType && errorInfo.BlockLogicError == BlockLogicError.PinOutOfRange)
                {
                    break;
                }
            }

			// A string whose encoding failed turns a match into a failure. An invalid character
			// keeps the result true but leaves errorInfo set, so callers must inspect errorInfo
			// even on success.
			if (typeExist)
			{
				if (initInfo.StrEncodingFailed)
				{
					errorInfo = new ErrorInfo(uid, BlockLogicError.StringConstantWithIllegalCharacters, new object[] { initInfo.ValueString });
					typeExist = false;
				}
				else if (initInfo.HasInvalidChar)
				{
					errorInfo = new ErrorInfo(uid, BlockLogicError.ConstantMustBeOfTheSpecifiedDataTypeWithUnicodeChar, new object[] { initInfo.ValueString });
				}
			}
			else if ((expectedTypeArray.Length > 1) && (errorInfo.BlockLogicError == BlockLogicError.CrossTypeChecking))
			{
                // isString is set only for an empty string literal, so this message names just
                // Char as the target instead of the full list.
                if (isString && givenBaseType == TypeClass.String && expectedTypeArray.Contains(TypeClass.Char))
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.CrossTypeChecking, new object[] { givenBaseType, OperandTypeUtilites.AsString(TypeClass.Char) });
				}
				//Error message crafting.

                else if (isString && givenBaseType == TypeClass.WString && expectedTypeArray.Contains(TypeClass.WChar))
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.CrossTypeChecking, new object[] { givenBaseType, OperandTypeUtilites.AsString(TypeClass.WChar) });
				}
				else
				{
					// expectedTypeArray gives more than 1 type to the caller, which one should we choose.
					// to get better error message, before:
					//   'InitialValueType'
					// now,
					//   'Pin From' operand type 'WORD' is not in range of 'Pin To' operand types 'INT, Char*'

					// reconstruct the details, <expectedTypeArray>
					string strExpectedTypes = IdentInfo.GetTypeNameFromPinTypeArray(expectedTypeArray);

					// specialpath for source is WORD#16#503, target is pin's type INT or CHAR/WChar
					// will raise errorInfo BlockLogicError.CrossTypeChecking
					// <source, target> ------------------------------------------------------------ <Word, [Int, Char, WChar] >
					// <source, target> ------------------------------------------------------------ <Word, [Int, WChar] >
					// <source, target> ------------------------------------------------------------ <Word, [Int, Char] >
                    // <source, target> ------------------------------------------------------------ <Word, [Time_Of_Day, Time] >
					errorInfo = new ErrorInfo(uid, BlockLogicError.CrossTypeChecking, new object[] { givenBaseType, strExpectedTypes });
				}
			}
			else if ((expectedTypeArray.Length > 1) && (errorInfo.BlockLogicError == BlockLogicError.PinOutOfRange))
			{
				// update message in case of #136196
				string strExpectedTypes = IdentInfo.GetTypeNameFromPinTypeArray(expectedTypeArray);

				errorInfo = new ErrorInfo(uid, BlockLogicError.CrossTypeChecking, new object[] { givenBaseType, strExpectedTypes });
			}

			// The result can be true while errorInfo still holds a Unicode character error.
			return typeExist;
		}
    }
}
