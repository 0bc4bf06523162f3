/*
 * Works out which data types one operand pin of a diagram network may accept, and runs the
 * parser-based check of an operand. GetPinTypes sets the IEC type-check flag, gets the base
 * candidates from GetPinType, and derives weak-check types plus implicit and lossy conversion
 * types. It then rewrites the candidate list for gate exception rules and special type classes,
 * and merges all four lists through IdentInfoForSyntaxCheck. IecTypecheckInFLG is instance state:
 * it is set first and read by every later step of the same call. CheckOperand runs the operand
 * check inside an error-logger scope and the parser lock, then writes conversion, validity and
 * warning state back onto the pin.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.LanguageCore.Interfaces;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo.DOLExternal.Workflow;
using Siemens.Welrator.Lang.BlockLogic.Test.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.Xref.DOLExternal.Workflow;
using Siemens.Welrator.Lang.CommonCheck.DOLExternal.FLG;
using Siemens.Welrator.Lang.CommonCheck.DOLInternal.FLG;
using Siemens.Welrator.Lang.CommonProject.DOLExternal;
using Siemens.Welrator.Lang.CommonProject.DOLExternal.Values;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLInternal;
using Siemens.Welrator.Lang.FLD.TextLad.Parser.Impl.AlarmExpression;
using Siemens.Welrator.Lang.FLD.TextLad.Parser.Impl.Syntax;
using Siemens.Welrator.Lang.FLDiagram.AXEnvironment.RegionAccess;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ModelCheck;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ModelCheck.Messages;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.FlgCheck.CheckOperator;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes;
using Siemens.Welrator.Lang.FLDiagram.DOL.FlgCodeGenerator.InstructionCompiler;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.BlockLogic.Errors;
using Siemens.Welrator.Lang.FLDiagram.Messages;
using Siemens.Welrator.Lang.FLDiagram.Public.BlockInterface;
using Siemens.Welrator.Lang.FLDiagram.Public.FLG;
using Siemens.Welrator.Lang.FLDiagram.Sessions.DOLInternal.Errors;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.MC7plus.DOLExternal.UserInterface;
using Siemens.Welrator.Lang.MC7plus.DOLInternal.Identifier;
using Siemens.Welrator.Lang.MC7plus.DOLInternal.Logic.Instructions;
using Siemens.Welrator.Lang.MC7plus.External.Time;
using Siemens.Welrator.Lang.MC7plus.Internal.Compiler.PreCompiler.Ast;
using Siemens.Welrator.Lang.MC7plus.Internal.Compiler.PreCompiler.Semantic;
using Siemens.Welrator.Lang.MC7plus.Public.BLInterface.CompileInterface;
using Siemens.Welrator.Lang.MC7plus.Public.BLInterface.LogicInterface;
using Siemens.Welrator.Lang.MC7plus.Public.SemanticInterface;
using Siemens.Welrator.Lang.ObjectDeclaration.DOLInternal;
using Siemens.Welrator.Lang.Platform.DOLExternal.Event;
using Siemens.Welrator.Lang.Platform.DOLExternal.Event.Test;
using Siemens.Welrator.Lang.Platform.DOLExternal.Tool;
using Siemens.Welrator.Lang.Platform.DOLInternal.Event;
using Siemens.Welrator.Lang.Platform.DOLInternal.Tool;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.ResourceHandling.DOLExternalInternal.INTERNAL;
using Siemens.Welrator.Lang.ResourceHandling.DOLInternal;
using Siemens.Welrator.Lang.ResourceHandling.DOLInternal.ResourceFiles;
using Siemens.Welrator.Lang.ResourceHandling.DOLInternal.ResourceFiles.Symbol;
using Siemens.Welrator.Lang.ResourceHandling.DOLInternal.ResourceFiles.Symbol.Exceptions;
using Siemens.Welrator.Lang.SemanticUtilities.DOLInternal.Logic.Instructions.Variant;
using Siemens.Welrator.Lang.SemanticUtilities.DOLInternal.Read;
using Siemens.Welrator.Lang.SemanticUtilities.DOLInternal.Support;
using Siemens.Welrator.Lang.SemanticUtilities.DOLInternal.Util;
using Siemens.Welrator.Lang.SemanticUtilities.Internal.Blocks;
using Siemens.Welrator.Lang.SemanticUtilities.Internal.Interfaces;
using Siemens.Welrator.Lang.SemanticUtilities.Internal.Util;
using Siemens.Welrator.Lang.Symbols.DOLExternal;
using Siemens.Welrator.Lang.Symbols.DOLExternal.Symbol;
using Siemens.Welrator.Lang.Symbols.DOLInternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.DataType;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.Family;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.Parameter;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.Target;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.Family;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.Parameter;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.Utility;
using Siemens.Welrator.Lang.Symbols.DOLExternal.Symbol.Types;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.Comparison;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.TypeMapping;
using Siemens.Welrator.Lang.Types.Internal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.Customer.Interface;
using Siemens.Welrator.PlcLanguages.GraphLine;
using Siemens.Welrator.PlcLanguages.Platform;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BuildCrossReference;
using Siemens.Welrator.PlcLanguages.Public.FoundationSwTarget;
using Siemens.Welrator.PlcLanguages.NTDoku;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection.Emit;
using System.Text;
using Siemens.Welrator.Lang.BlockLogic.Compiler.DOLInternal.Logic.Instructions;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Automation.LanguageCore.Ident.Writer.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using DataTypeConversionTypeTuple = Siemens.Welrator.PlcLanguages.FLGraphicEditor.DataTypeConversionTypeTuple;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.FlgCheck
{
	internal partial class FlgNetCheck : NetCheckBase, ISyntaxCheckForFLGPossiblePinTypes, IForPossiblePinTypeBase, IFlgNetCheck, IEquationSupport, IAutoModeTypeProvider, IFlgNetCheckForCheckOperator
	{
		/// <summary>
		/// Builds the final list of acceptable types for checkPin by merging four lists at the end:
		/// candidate types, weak-check types, implicit conversion types and lossy conversion types.
		/// Several branches overwrite lists built by earlier branches, so the order of the blocks
		/// below decides the result.
		/// </summary>
		private DataTypeConversionTypeTuple[] GetPinTypes(IFlgCheckOperand checkPin)
		{
			// Filled by GetPinType; its AccessKind decides the pin direction and is also passed to
			// both conversion lookups.
			CrossRefLocation location;
			// The three extra lists start empty, so any path that never sets one still passes an
			// empty array, not null, to the merge.
			Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[] weakTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[0];
			Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[] implicitConversionTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[0];
			Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[] lossyConversionTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[0];
			// The pin's own mode takes priority: Strong turns IEC checking off, Weak turns it on,
			// and any other value uses the block's IEC-check attribute.
			switch (checkPin.TypeCheckType)
			{
			case TypeCheckType.Strong:
				IecTypecheckInFLG = false;
				break;
			case TypeCheckType.Weak:
				IecTypecheckInFLG = true;
				break;
			default:
				// IecTypecheckInFLG is a member, so with no Parent it keeps the value left by the
				// previous call on this instance.
				if (Parent != null)
				{
					IecTypecheckInFLG = Parent.GetBlockAttribute(BlockAttribute.BA_IECCheck);
				}
				break;
			}
			// Supplies the base candidates, gate exception rule, data type conditions, target
			// flags and connected reference ids that every later step reads.
			IPossiblePinTypesResult possiblePinType = GetPinType(checkPin, out location);
			// This is the result's own array, so the index-0 replacements below write into it,
			// while later assignments swap in new arrays.
			Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[] originalTypes = possiblePinType.PossibleTypes;
			// The direction feeds the input-only JmpLabel rule, the output-only ALARM_8_P rules
			// and the weak-type lookups.
			PinDirection direction = ConvertXRefAccessKindToPinDirection(location.AccessKind, possiblePinType.GateException);

			// Only the first candidate is renamed, and only when there are conditions and at least
			// one candidate. ArrayElementOrStructMember wins over ArrayElement, so a type named
			// Int becomes "Arrayelement/struct member of Int" when both are present.
			if (possiblePinType.DataTypeConditionsList != null && possiblePinType.DataTypeConditionsList.Count > 0 && originalTypes.Length != 0)
			{
				if (possiblePinType.DataTypeConditionsList.Contains(DataTypeConditions.ArrayElementOrStructMember))
				{
					originalTypes[0] = GetSplTypeReplaceName(originalTypes[0], "Arrayelement/struct member of " + originalTypes[0].Name);
				}
				else if (possiblePinType.DataTypeConditionsList.Contains(DataTypeConditions.ArrayElement))
				{
					originalTypes[0] = GetSplTypeReplaceName(originalTypes[0], "Arrayelement of " + originalTypes[0].Name);
				}
			}

			// Weak aliases are only computed with IEC checking off; with it on, only the
			// AlarmStatus rule adds weak types.
			if (!IecTypecheckInFLG)
			{
				// Call boxes on non-plus targets, and move or fill blocks on any target, get no
				// weak types.
				if ((!possiblePinType.IsPlusTarget && IdentInfo.IsGateCallBox(possiblePinType.GateException)) || IdentInfo.IsGateMoveOrFillBlock(possiblePinType.GateException))
				{
					weakTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[0];
				}
				else if (possiblePinType.DataTypeConditionsList != null && possiblePinType.DataTypeConditionsList.Contains(DataTypeConditions.SwtKnowTheCorrespondingDataType))
				{
					// When the conditions say the target knows the corresponding data type, weak
					// aliases are left empty.
					weakTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[0];
				}
				else
				{
					// A single candidate gets its weak aliases directly. The boolean argument
					// tells the helper whether the ALARM_8_P rule applies.
					if (originalTypes.Length == 1)
					{
						if (possiblePinType.GateException == GateCheckExceptionRule.AlarmStatus)
						{
							// For AlarmStatus the extra-convert types come first in the list,
							// followed by the weak aliases of the candidate.
							List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType> alarmTypes = new List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType>();
							alarmTypes.AddRange(GetTypesForExtraConvertRules());
							alarmTypes.AddRange(IdentInfoForSyntaxCheck.GetTypesPossibleToWeakTypeCheck(originalTypes[0], possiblePinType.IsPlusTarget, possiblePinType.GateException == GateCheckExceptionRule.ALARM_8_P, direction, TypesOnTarget, Parent));
							weakTypes = alarmTypes.ToArray();
						}
						else
						{
							weakTypes = IdentInfoForSyntaxCheck.GetTypesPossibleToWeakTypeCheck(originalTypes[0], possiblePinType.IsPlusTarget, possiblePinType.GateException == GateCheckExceptionRule.ALARM_8_P, direction, TypesOnTarget, Parent);
						}
					}
					else if (originalTypes.Length > 1 && possiblePinType.GateException != GateCheckExceptionRule.TEST_CASE && possiblePinType.OriginalPinType.TypeClass != TypeClass.Variant)
					{
						// With several candidates, the aliases of each are appended in candidate
						// order, and duplicates are kept. TEST_CASE gates and pins whose original
						// type is Variant fail the condition and keep no weak types. Zero
						// candidates also leave the list empty.
						List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType> weakTypeList = new List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType>();
						for (int i = 0; i < originalTypes.Length; i++)
						{
							weakTypeList.AddRange(IdentInfoForSyntaxCheck.GetTypesPossibleToWeakTypeCheck(originalTypes[i], possiblePinType.IsPlusTarget, possiblePinType.GateException == GateCheckExceptionRule.ALARM_8_P, direction, TypesOnTarget, Parent));
						}
						weakTypes = weakTypeList.ToArray();
					}
				}
			}
			else if (possiblePinType.GateException == GateCheckExceptionRule.AlarmStatus)
			{
				// With IEC checking on, AlarmStatus pins still accept the extra-convert types as
				// weak types.
				weakTypes = GetTypesForExtraConvertRules();
			}
			// A Label gate replaces every candidate with one Label type, whatever was found
			// before.
			if (possiblePinType.GateException == GateCheckExceptionRule.Label)
			{
				originalTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[1] { GetSplType(0, TypeClass.Label, "Label") };
			}
			else if (possiblePinType.GateException == GateCheckExceptionRule.JmpLabel)
			{
				// A JmpLabel input is offered as a constant. For example, a first candidate of
				// class Int becomes a type named "Constant of Int".
				if (direction == PinDirection.PinInput)
				{
					Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[] constantTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[originalTypes.Length];
					StringBuilder stringBuilder = new StringBuilder();
					stringBuilder.Append("Constant of ");
					stringBuilder.Append(originalTypes[0].TypeClass);
					constantTypes.SetValue(GetSplType(0, originalTypes[0].TypeClass, stringBuilder.ToString()), 0);
					originalTypes = constantTypes;
				}
			}
			else if (possiblePinType.GateException == GateCheckExceptionRule.MUL_R && originalTypes.Length == 1)
			{
				// MUL_R with one candidate pairs integer types with the bit-string type of the
				// same width. Unsigned types always get the pair, so UInt becomes {UInt, Word].
				// Signed types get it only on plus targets, so Int becomes {Int, Word} there and
				// stays unchanged elsewhere. Any other class stays unchanged.
				switch (originalTypes[0].TypeClass)
				{
				case TypeClass.USInt:
					originalTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[2]
					{
						GetSplType(0, TypeClass.USInt, "USInt"),
						GetSplType(0, TypeClass.Byte, "Byte")
					};
					break;
				case TypeClass.UInt:
					originalTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[2]
					{
						GetSplType(0, TypeClass.UInt, "UInt"),
						GetSplType(0, TypeClass.Word, "Word")
					};
					break;
				case TypeClass.UDInt:
					originalTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[2]
					{
						GetSplType(0, TypeClass.UDInt, "UDInt"),
						GetSplType(0, TypeClass.DWord, "DWord")
					};
					break;
				case TypeClass.ULInt:
					originalTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[2]
					{
						GetSplType(0, TypeClass.ULInt, "ULInt"),
						GetSplType(0, TypeClass.LWord, "LWord")
					};
					break;
				// BCD candidates keep their type, but the same-width bit string replaces any weak
				// types computed above; BCD16 gets only Word.
				case TypeClass.BCD8:
					weakTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[1]
					{
						GetSplType(0, TypeClass.Byte, "Byte")
					};
					break;
				case TypeClass.BCD16:
					weakTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[1]
					{
						GetSplType(0, TypeClass.Word, "Word")
					};
					break;
				case TypeClass.BCD32:
					weakTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[1]
					{
						GetSplType(0, TypeClass.DWord, "DWord")
					};
					break;
				case TypeClass.BCD64:
					weakTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[1]
					{
						GetSplType(0, TypeClass.LWord, "LWord")
					};
					break;
				case TypeClass.SInt:
                    if (possiblePinType.IsPlusTarget)
                    {
                        originalTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[2]
                        {
                            GetSplType(0, TypeClass.SInt, "SInt"),
                            GetSplType(0, TypeClass.Byte, "Byte")
                        };
                    }
                    break;
				case TypeClass.Int:
                    if (possiblePinType.IsPlusTarget)
                    {
                        originalTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[2]
                        {
                            GetSplType(0, TypeClass.Int, "Int"),
                            GetSplType(0, TypeClass.Word, "Word")
                        };
                    }
                    break;
				case TypeClass.DInt:
                    if (possiblePinType.IsPlusTarget)
                    {
                        originalTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[2]
                        {
                            GetSplType(0, TypeClass.DInt, "DInt"),
                            GetSplType(0, TypeClass.DWord, "DWord")
                        };
                    }
                    break;
				case TypeClass.LInt:
                    if (possiblePinType.IsPlusTarget)
                    {
                        originalTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[2]
                    {
                        GetSplType(0, TypeClass.LInt, "LInt"),
                        GetSplType(0, TypeClass.LWord, "LWord")
                    };
                    }
                    break;
				}
			}
			// Conversion types are computed from the possibly rewritten candidates, so the Label,
			// JmpLabel and MUL_R substitutions affect them. Lossy conversions are looked up only
			// when both support flags are set.
			if (possiblePinType.IsImplicitConversionSupported)
			{
				implicitConversionTypes = IdentInfoForSyntaxCheck.GetTypesPossibleToImplicitConversion(originalTypes, possiblePinType.IsPlusTarget, IecTypecheckInFLG, location.AccessKind, TypesOnTarget, Parent);
				if (possiblePinType.IsImplicitConversionErrorPossibleSupported)
				{
					lossyConversionTypes = IdentInfoForSyntaxCheck.GetTypesPossibleToLossyImplicitConversion(originalTypes, possiblePinType.IsPlusTarget, IecTypecheckInFLG, location.AccessKind, TypesOnTarget, Parent);
				}
			}
			// The rewrites below apply only to a single candidate; lists with zero or several
			// candidates go straight to the final merge.
			if (originalTypes.Length == 1)
			{
				// Param returns at once with the lists as they stand, skipping every rewrite
				// below.
				if (originalTypes[0].TypeClass == TypeClass.Param)
				{
					return IdentInfoForSyntaxCheck.MergeWeakTypeImplicitConversionTypes(originalTypes, implicitConversionTypes, lossyConversionTypes, weakTypes, TypesOnTarget, possiblePinType.IsPlusTarget);
				}
				// CorrespondingToAny and CorrespondingPoint drop all weak and conversion types and
				// offer Variant plus an array type whose name lists the accepted element types.
				// CorrespondingToAny is tested first, so it wins if both conditions are present.
				if (possiblePinType.DataTypeConditionsList != null && possiblePinType.DataTypeConditionsList.Contains(DataTypeConditions.CorrespondingToAny))
				{
					weakTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[0];
					implicitConversionTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[0];
					lossyConversionTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[0];
					originalTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[2]
					{
						GetSplType(0, TypeClass.Variant, "Variant"),
						GetSplType(0, TypeClass.Array, "Array of Char, Array of Byte")
					};
				}
				else if (possiblePinType.DataTypeConditionsList != null && possiblePinType.DataTypeConditionsList.Contains(DataTypeConditions.CorrespondingPoint))
				{
					weakTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[0];
					implicitConversionTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[0];
					lossyConversionTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[0];
					originalTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[2]
					{
						GetSplType(0, TypeClass.Variant, "Variant"),
						GetSplType(0, TypeClass.Array, "Array of WChar, Array of Word")
					};
				}
				else if (originalTypes[0].TypeClass == TypeClass.Pointer || originalTypes[0].TypeClass == TypeClass.Any)
				{
					// Pointer and Any expand to the types from GetTypesForAny; test-case gates
					// also accept Variant, appended at the end.
					List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType> anyTypes = GetTypesForAny(originalTypes[0].TypeClass).ToList();
					if (possiblePinType.GateException == GateCheckExceptionRule.TEST_CASE)
					{
						anyTypes.Add(GetSplType(0, TypeClass.Variant, "Variant"));
					}
					originalTypes = anyTypes.ToArray();
				}
				else if (originalTypes[0].TypeClass == TypeClass.Variant)
				{
					// The SD_ pins of an instruction named Program_Alarm accept a fixed list of 16
					// elementary types and return at once. A null instruction or a null pin name
					// does not match, because of the null-conditional operators and the
					// empty-string fallback.
					if (((IIdent)possiblePinType.Instruction)?.Name == "Program_Alarm" && (possiblePinType.Pin?.Name ?? string.Empty).StartsWith("SD_"))
					{
						originalTypes = (from typeClass in new List<TypeClass>
						{
							TypeClass.Bool,
							TypeClass.Byte,
							TypeClass.Word,
							TypeClass.DWord,
							TypeClass.SInt,
							TypeClass.Int,
							TypeClass.DInt,
							TypeClass.USInt,
							TypeClass.UInt,
							TypeClass.UDInt,
							TypeClass.Real,
							TypeClass.Char,
							TypeClass.WChar,
							TypeClass.String,
							TypeClass.WString,
							TypeClass.LReal
						}
						select typeClass.AsOperandSoftwareType()).ToArray();
						return IdentInfoForSyntaxCheck.MergeWeakTypeImplicitConversionTypes(originalTypes, implicitConversionTypes, lossyConversionTypes, weakTypes, TypesOnTarget, possiblePinType.IsPlusTarget);
					}
					// Other Variant pins: test-case gates use the compare variant list with no
					// extra types, and all others use GetTypesForVariant. The conditions list is
					// null when the result has none.
					Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[] typesForVariant;
					if (possiblePinType.GateException == GateCheckExceptionRule.TEST_CASE)
					{
						List<DataTypeConditions> conditions = possiblePinType.DataTypeConditionsList?.ToList();
						typesForVariant = GetTypesForVariantCompare(conditions, new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[0]);
					}
					else
					{
						List<DataTypeConditions> conditions = possiblePinType.DataTypeConditionsList?.ToList();
						typesForVariant = GetTypesForVariant(conditions);
					}
					// The variant types are extended with hardware types, and Void is then
					// filtered out so it is never offered as a candidate.
					originalTypes = GetExtendedHWTypesForVariant(typesForVariant);
					originalTypes = originalTypes.Where((Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType x) => x.TypeClass != TypeClass.Void).ToArray();
				}
				else if (originalTypes[0].TypeClass == TypeClass.Parameter)
				{
					originalTypes = GetTypesForParameter();
				}
				else if (originalTypes[0].TypeClass == TypeClass.Instance)
				{
					// Instance expands to five types: instance, DB_ANY, FB block, multi-instance
					// FB and multi-instance SFB.
					originalTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[5]
					{
						GetSplType(0, TypeClass.Instance, "Instance"),
						GetSplType(0, TypeClass.DB_ANY, "DB_ANY"),
						GetSplType(0, TypeClass.FB, "Block_FB"),
						GetSplType(0, TypeClass.MultipleInstanceFB, "Multi_FB"),
						GetSplType(0, TypeClass.MultipleInstanceSFB, "Multi_SFB")
					};
				}
				else if (originalTypes[0].TypeClass == TypeClass.DataBlockReference || originalTypes[0].TypeClass == TypeClass.DataBlockReferenceNonPersistentInterface)
				{
					// The reference kind is chosen by name without regard to case, and the Rid is
					// kept. For example, "nref" becomes a DataBlockReferenceN type named "NRef".
					// Only these three names clear the implicit and lossy lists; weak types stay.
					// Any other name leaves everything unchanged.
					bool isReference = false;
					switch (originalTypes[0].Name.ToUpperInvariant())
					{
					case "CREF":
						originalTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[1]
						{
							GetSplType(TypeClass.DataBlockReferenceC, originalTypes[0].Rid, "CRef")
						};
						isReference = true;
						break;
					case "NREF":
						originalTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[1]
						{
							GetSplType(TypeClass.DataBlockReferenceN, originalTypes[0].Rid, "NRef")
						};
						isReference = true;
						break;
					case "VREF":
						originalTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[1]
						{
							GetSplType(TypeClass.DataBlockReferenceV, originalTypes[0].Rid, "VRef")
						};
						isReference = true;
						break;
					}
					if (isReference)
					{
						implicitConversionTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[0];
						lossyConversionTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[0];
					}
				}
				else if (possiblePinType.GateException == GateCheckExceptionRule.ALARM_8_P && direction == PinDirection.PinOutput && possiblePinType.RefIDsPinsOutput.Length == 1)
				{
					// For an ALARM_8_P output wired to exactly one element, a constant there
					// narrows the candidates to the move types its value fits, as judged by
					// CheckConstant.
					IIdent ident = IdentManager.Get(possiblePinType.RefIDsPinsOutput[0]);
					if (ident is IConstant && ident.Scope == OperandScope.Const)
					{
						Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[] moveTypes = GetMoveTypes(possiblePinType.IsPlusTarget, direction, possiblePinType.GateException);
						List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType> constantMoveTypes = new List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType>(0);
						for (int j = 0; j < moveTypes.Length; j++)
						{
							if (CheckConstant(((IConstant)ident).ConstantValue, moveTypes[j].TypeClass))
							{
								// When a move type has the candidate's class, the original
								// candidate object is stored instead, so the Contains test below
								// can find it.
								if (moveTypes[j].TypeClass == originalTypes[0].TypeClass)
								{
									constantMoveTypes.Add(originalTypes[0]);
								}
								else
								{
									constantMoveTypes.Add(moveTypes[j]);
								}
							}
						}
						// The candidates are replaced only if the original one is among the
						// fitting types. For example, a constant that fits Int and DInt on an Int
						// candidate yields both, in move-type order. Otherwise the candidate
						// stays.
						if (constantMoveTypes.Count > 0 && constantMoveTypes.Contains(originalTypes[0]))
						{
							originalTypes = constantMoveTypes.ToArray();
						}
					}
					else if (possiblePinType.GateException == GateCheckExceptionRule.ALARM_8_P && direction == PinDirection.PinOutput && IecTypecheckInFLG)
					{
						// A non-constant element with IEC checking on widens the candidate to
						// every type it can be moved to. The repeated gate and direction tests
						// already hold here, so only the IEC flag decides.
						originalTypes = IdentInfoForSyntaxCheck.GetTypesPossibleToMove(originalTypes[0], possiblePinType.IsPlusTarget, TypesOnTarget);
					}
				}
				else if (possiblePinType.GateException == GateCheckExceptionRule.ALARM_8_P && direction == PinDirection.PinOutput && IecTypecheckInFLG)
				{
					// The same widening applies when the output is not wired to exactly one
					// element.
					originalTypes = IdentInfoForSyntaxCheck.GetTypesPossibleToMove(originalTypes[0], possiblePinType.IsPlusTarget, TypesOnTarget);
				}
				else if (HWOperandTypeMapping.IsHWOperandType(originalTypes[0].TypeClass))
				{
					// Hardware operand types get their aliases as weak types. Struct-typed
					// ALARM_8_P outputs, and AnyDirectoryDBreference pins when non-persistent FB
					// references are supported, get none.
					if ((possiblePinType.GateException == GateCheckExceptionRule.ALARM_8_P && possiblePinType.OriginalPinType.TypeClass == TypeClass.Struct && direction == PinDirection.PinOutput) || (IsNonPersistentFbtReferenceSupported() && possiblePinType.GateException == GateCheckExceptionRule.AnyDirectoryDBreference))
					{
						weakTypes = Array.Empty<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType>();
					}
					else
					{
						weakTypes = GetAliasTypes(originalTypes[0]);
					}
				}
				else if (possiblePinType.GateException == GateCheckExceptionRule.DB_ANY && IdentInfo.IsDBAnyOnFBTSupported(Parent, possiblePinType.PinBlockBL))
				{
					// Weak types become the single candidate followed by DB_ANY, replacing any
					// weak types computed earlier. For example, {X} gives weak types {X, DB_ANY}.
					weakTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[originalTypes.Length + 1];
					originalTypes.CopyTo(weakTypes, 0);
					weakTypes.SetValue(GetSplType(0, TypeClass.DB_ANY, "DB_ANY"), weakTypes.Length - 1);
				}
				else if (possiblePinType.DataTypeConditionsList != null && possiblePinType.DataTypeConditionsList.Contains(DataTypeConditions.SwtKnowTheCorrespondingDataType) && originalTypes[0].TypeClass != TypeClass.SysLibIOSysInfType)
				{
					// Replaces the candidate with the SysLibIOSysInfType class and keeps its name.
					// The class test skips candidates that already have that class.
					originalTypes = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[1]
					{
						GetSplType(0, TypeClass.SysLibIOSysInfType, originalTypes[0].Name)
					};
				}
			}
			// Every path that did not return early ends here, merging the four lists with the
			// target's type set and the plus-target flag.
			return IdentInfoForSyntaxCheck.MergeWeakTypeImplicitConversionTypes(originalTypes, implicitConversionTypes, lossyConversionTypes, weakTypes, TypesOnTarget, possiblePinType.IsPlusTarget);
		}

		/// <summary>
		/// Checks one operand through the parser and returns the logged error or warning message
		/// for the pin, or null.
		/// </summary>
		private IMessageCell CheckOperand(IFlgCheckOperand checkPin)
		{
			ConversionType conversion = ConversionType.None;
			IMessageCell result = null;
			// The using block disposes the scope from SetAndResetErrorLogger on every exit,
			// including the early return.
			using (SetAndResetErrorLogger())
			{
				Siemens.Welrator.PlcLanguages.BlockLogic.IParserInternal parser = GetParser();
				// Lock reports whether the lock was obtained; the finally block calls Unlock in
				// either case.
				bool locked = parser.Lock();
				try
				{
					// Without the lock, only a recheck of a pin with a nonzero RefId goes ahead;
					// any other pin is marked invalid. That early return yields null even though
					// the finally block then fetches a message, because the return value is taken
					// before the finally block runs.
					if (!locked && (checkPin.RefId == 0 || checkPin.Reason != FlgSyntaxCheckReason.Recheck))
					{
						checkPin.Valid = false;
						return result;
					}
					// The overload that takes the parser does the actual check and reports the
					// conversion it needs.
					conversion = CheckOperand(checkPin, parser);
				}
				finally
				{
					// The conversion is stored only for a valid pin; an invalid pin, or one that
					// returned early, gets None.
					checkPin.Conversion = (checkPin.Valid ? conversion : ConversionType.None);
					result = NetCheckErrorLogger.GetErrorMessage(checkPin.Valid);
					// A warning-class message sets the pin's Warning flag; this method never
					// clears the flag.
					if (result != null && result.FeedbackMessageClass == MessageClass.Warning)
					{
						checkPin.Warning = true;
					}
					parser.Unlock();
				}
			}
			return result;
		}
	}
}
