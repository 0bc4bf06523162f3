/*
 * Checks the text typed into FLG pins as operands or labels, and normalizes that text before it
 * reaches the parser. Text passes through ParseInputFLG, which splits dotted paths at dots outside
 * quotes using SplittedPath. Each part goes to ParseInputString, which wraps names that need it in
 * double quotes and recurses into array names and indices. CheckIdent and CheckIdentLabel validate
 * the resolved ident, log the collected errors and set the Valid, NewSymbol, Highlight and
 * Absolute values on the pin. TryTextToParse parses raw text first and normalized text second, and
 * deletes the cross-reference locations left by any ident it discards. PrepareCheckPin fills the
 * symbol and absolute display of a pin from an ident.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo.Compiler;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo.External.AddrInfo;
using Siemens.Welrator.Lang.CodeGenPlus.Compiler;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLInternal;
using Siemens.Welrator.Lang.FLD.FBI.Commands.PlcCommandsInterface.ContactPlan;
using Siemens.Welrator.Lang.FLD.TextLad.External;
using Siemens.Welrator.Lang.FLD.TextLad.Internal.Graphic;
using Siemens.Welrator.Lang.FLD.TextLad.Internal.Mnemonic;
using Siemens.Welrator.Lang.FLD.TextLad.Internal.Near;
using Siemens.Welrator.Lang.FLD.TextLad.Parser.Impl.Models;
using Siemens.Welrator.Lang.FLD.TextLad.TIA.Internal.MnemonicParser;
using Siemens.Welrator.Lang.FLD.TextLad.TIA.Internal.StlCollector;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.StlCheck;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Conversion;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.LibraryHandling.DOLExternal.GlobalLibraryBlock;
using Siemens.Welrator.Lang.LibraryHandling.DOLInternal.GlobalLibraryBlock;
using Siemens.Welrator.Lang.MC7plus.External;
using Siemens.Welrator.Lang.MC7plus.MCB;
using Siemens.Welrator.Lang.Platform.Internal.Internal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLCCodeGen;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Toolbox.DotNet.Utilities;
using Siemens.Welrator.Lang.Symbols.Internal;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.WinFramework.FBI.Internal.BlockEditor.Communication;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.PlcLanguages.PLCCodeGen.Interfaces;
using Siemens.Welrator.Lang.Toolbox.DotNetInternal;
using Siemens.Welrator.Lang.FBIRuntime.Lang.Interfaces;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.Block.Compiler.External;
using Siemens.Welrator.Lang.FLD.TextLad.TIA.Internal;
using Siemens.Welrator.Lang.OperatorPanel.External;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.CodeGenPlus.Internal;
using Siemens.Welrator.Lang.LCSDRuntime.V1.Interfaces;
using Siemens.Welrator.Lang.MC7plus.External.BlockLogic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes;
using Siemens.Welrator.Lang.FLD.FBI.Commands.PlcCommandsInterface.LadderPlan;
using Siemens.Automation.Utilities.Interface.Common.Contracts;
using Siemens.Automation.DomainServices.Interfaces.Common.Contracts;
using Siemens.Automation.Basics.Common;
using Siemens.Automation.Basics.Common.Contracts;
using Siemens.Welrator.Lang.FLD.TextLad.Parser.Internal;
using CommonNetCheckProfilerUtilities = Siemens.Welrator.PlcLanguages.PLCCodeGen.UtilitiesProfilerCommon.NetCheckProfilerUtilities;
using Siemens.Welrator.PlcLanguages.PLCCodeGen.ImplInternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.FlgCheck.CheckOperator;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor.Base;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor.ModelBase.Graphic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor.GraphicNetworks.Model;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor.GraphicNetworks.NetworkManagement;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor.ElementModel;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor.ElementModel.Operands;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor.ModelBase;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor.GraphicNetworks.Model.Graphic.FbDocument;
using FlgSyntaxCheckReason = Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.FlgSyntaxCheckReason;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.FlgCheck
{
	internal partial class FlgNetCheck : NetCheckBase, ISyntaxCheckForFLGPossiblePinTypes, IForPossiblePinTypeBase, IFlgNetCheck, IEquationSupport, IAutoModeTypeProvider, IFlgNetCheckForCheckOperator
	{
		/// <summary>
		/// Validates an operand pin against its ident and the possible-pin-type result. The outcome
		/// is both returned and stored in checkPin.Valid. All errors found along the way are
		/// gathered in one list and logged together at the end.
		/// </summary>
		private bool CheckIdent(OperandInfo operandInfo, IFlgCheckOperand checkPin)
		{
			IIdent ident = operandInfo.Ident;

			GateCheckExceptionRule gateException = operandInfo.PossiblePinTypesResult.GateException;

			bool possiblePinTypesIsPlusTarget = operandInfo.PossiblePinTypesResult.IsPlusTarget;

			IList<DataTypeConditions> possiblePinTypesCondition = operandInfo.PossiblePinTypesResult.DataTypeConditionsList;

			// The normalized text, not the raw pin text, is what CheckIsIdentValidFLG compares
			// against the ident.
			string checkPinText = ParseInputFLG(checkPin.Text);
			checkPin.NewSymbol = false; //After check the Identstate reincrease in ParseInputFLG and we want to reset it
			
			var isOperandInstanceDB = operandInfo.IsOperandInstanceDB;

			// Gives CheckIsIdentValidFLG a separate list instead of the one held in
			// PossiblePinTypesResult; a null condition list stays null.
			var copyOfConditions = possiblePinTypesCondition != null ? possiblePinTypesCondition.ToList() : null;
			bool identCheck = CheckIsIdentValidFLG(operandInfo.ActualUId, ident, checkPinText, gateException, isOperandInstanceDB, copyOfConditions, out List<ErrorInfo> errorInfos); ; 

			if (identCheck)
			{
				if (ident is IInstruction instruction)
				{
					// MUX is accepted only when the pin-type result is a plus target; otherwise a
					// Mux_in_fb error is added and the check fails.
					if (!possiblePinTypesIsPlusTarget && instruction.Name == "MUX")
					{
						errorInfos.Add(new ErrorInfo(operandInfo.ActualUId, BlockLogicError.Mux_in_fb, instruction.Display()));
						identCheck = false;
					}
					else if (HasInvalidTypeRefs(instruction))
					{
						// An instruction with invalid type references still passes, but the pin is
						// flagged as a new symbol.
						checkPin.NewSymbol = true;
					}
				}

				if (ident is ISimaticStorage simaticStorage && simaticStorage.HasIndex != HasIndex.NoIndex)
				{
					// For indexed storage, a non-null range means the index check failed; its
					// errors were already appended to errorInfos through the ref parameter.
					checkPin.Highlight = CheckVariableIndexFLG(checkPin.Operand.UId, ident, gateException, ref errorInfos);
					if (checkPin.Highlight != null)
					{
						identCheck = false;
					}

				}
			}
			else
			{
				// When the check fails, the help ids among the collected errors decide how the pin
				// is shown, not the boolean result.
				if (FindHelpId(errorInfos, BlockLogicError.Mux_in_fb))
					checkPin.NewSymbol = true;

				// The Created bit marks an ident that was produced while parsing, so an
				// unknown-ident error on it flags the pin as a new symbol.
				if (ident is not null && (ident.IdentState & IdentStates.Created) != 0)
				{
					if (FindHelpId(errorInfos, BlockLogicError.UNKNOWN_IDENT))
					{
						checkPin.NewSymbol = true;
					}
				}
				// For a name not allowed in a symbol DB, addresses show no absolute text and other
				// operands show their AbsDispString.
				if (FindHelpId(errorInfos, BlockLogicError.VAR_NAME_NOT_ALLOWED_SYMBOL_DB))
				{
					if (ident is IAddress)
						checkPin.Absolute = string.Empty;
					else if (ident is IOperand operand)
						checkPin.Absolute = operand.AbsDispString;
				}
				if (FindHelpId(errorInfos, BlockLogicError.VAR_NAME_NOT_ALLOWED_L_STACK))
				{
					if (ident is ISimpleAccess simpleAccess)
						checkPin.Absolute = simpleAccess.AbsDispString;
				}
				// A NotOneDimArray error also computes index highlight ranges, so the offending
				// index part can be marked in the pin.
				if (FindHelpId(errorInfos, BlockLogicError.NotOneDimArray))
				{
					checkPin.Highlight =  CheckVariableIndexFLG(checkPin.Operand.UId, ident, gateException, ref errorInfos);
					if (checkPin.Highlight != null)
					{
						identCheck = false;
					}
				}
			}

			// Runs on both the success and the failure path, so every error collected above is
			// reported exactly once.
			NetCheckErrorLogger.GenerateError(errorInfos);
			checkPin.Valid = identCheck;

			return identCheck;
		}

		private bool IsInstanceDBAccessForFLGSyntaxCheck(CrossRefAccessKind xrefAccesKind)
		{
			// The access kind is first reduced by GetBasicOrAndSymbolAccessKind, so any combined
			// kinds are compared in their basic form against the three instance-DB kinds.
			xrefAccesKind = BlockLogicExtractionInterface.GetBasicOrAndSymbolAccessKind(xrefAccesKind, false);
			return xrefAccesKind == CrossRefAccessKind.InstanceDbAccess ||
				xrefAccesKind == CrossRefAccessKind.InstanceDbUnknownAccess  ||
				xrefAccesKind == CrossRefAccessKind.AutoRefInstance;  //#22202 AutoRef Instance only has this access kind
		}

		/// <summary>
		/// Wraps CheckVariableIndex. On failure it appends that call's errors to the caller's list
		/// and returns its highlight ranges. It returns null when the index is accepted.
		/// </summary>
		private CharacterRange[] CheckVariableIndexFLG(int uid, IIdent ident, GateCheckExceptionRule gateException, ref List<ErrorInfo> errorInfoList)
		{
			if (!CheckVariableIndex(uid, ident, gateException, out var errors, out var highlightRange))
			{
				errorInfoList.AddRange(errors);
				return highlightRange;
			}
			return null;
		}
      
		/// <summary>
		/// Collects one highlight range for each ident referenced by an index inside the storage's
		/// base access objects. Each referenced ident is displayed and located within the display
		/// text of the whole ident. The result is null, never an empty array, when nothing is found
		/// or the ident is not indexed storage.
		/// </summary>
		private CharacterRange[] CreateVariableIndexHighlight(IIdent ident)
		{
			if (ident is not ISimaticStorage simaticStorage)
				return null;

			IBaseAccessObject[] baseAccessObjects = simaticStorage.BaseAccessObjects;

			if (baseAccessObjects == null)
				return null;

			List<CharacterRange> charRangeList = new();
			string identDisplay = ident.Display();

			foreach (IBaseAccessObject bas in baseAccessObjects)
			{
				if (bas.RefIdIndices != null)
				{
					foreach (int index in bas.RefIdIndices)
					{
						// Reference ids that IdentManager cannot resolve are skipped.
						IIdent rangeIdent = IdentManager.Get(index);
						if (rangeIdent != null)
						{
							string rangeIdentOfWhole = rangeIdent.Display();

							var rangeChar = VariableIndexHighlight(identDisplay, rangeIdentOfWhole, charRangeList);
							// Zero-length ranges mean the referenced text was not found and are
							// dropped.
							if (rangeChar.Length != 0)
							{
								charRangeList.Add(rangeChar);
							}
						}
					}
				}
			}
			if(charRangeList.Count != 0)
				return charRangeList.ToArray();

			return null;
		}

		/// <summary>
		/// Parses the raw text first, then the text normalized by ParseInputFLG if the first
		/// attempt gives nothing usable. Whenever an ident is discarded, its location under
		/// xRefs.NetId and xRefs.UId is deleted, so a rejected attempt leaves no cross reference
		/// behind. Returns false with a null ident when the parser is null.
		/// </summary>
		private bool TryTextToParse(string text, IParserInternal parser, CrossRefLocation xRefs, TypeClass expectedType, out IIdent ident)
		{
			ident = null;
			bool identCheck = false;
			if (parser != null)
			{
				// Computed up front but used only by the second attempt below.
				string parsedText = ParseInputFLG(text, expectedType, false, true);
				identCheck = parser.Operand(text, out ident, out _, xRefs, expectedType, true);

				//#61059 ISimaticStorage with IdentState.Created should be unknown, not invalid. We don't know if the var should be a input or a output. 
				//In this case we need to delete the created created location and try to parse the text again with the parser.OperandParse()
				if (identCheck)
				{
					if (ident != null && !ident.IsValid() && (ident.IdentState & IdentStates.Created) != 0)
					{
						if (ident is ISimaticStorage { AccessModifier: not AccessModifier.NoAccess }
							or ISimpleAccess { SimAccModifier: not SimpleAccessModifier.NoAccess }
							or INamedValueIdent)
						{
							// A created but invalid storage or simple access that carries an
							// access modifier, or a named value, is kept as unknown instead of
							// being retried.
							return identCheck;
						}
						else
						{
							ident.DeleteLocation(xRefs.NetId, xRefs.UId);
							ident = null;
							identCheck = false;
						}
					}
					else if (ident is null)
					{
						identCheck = false;
					}
					else return identCheck;
				}
				else if (ident != null)
				{
					ident.DeleteLocation(xRefs.NetId, xRefs.UId);
				}

				// On the second attempt, any created ident that is invalid is rejected, with no
				// exception for access modifiers or named values.
				identCheck = parser.Operand(parsedText, out ident, out _, xRefs, expectedType, true);
				if (identCheck)
				{
					if (ident != null && !ident.IsValid() && (ident.IdentState & IdentStates.Created) != 0)
					{
						ident.DeleteLocation(xRefs.NetId, xRefs.UId);
						ident = null;
						identCheck = false;
					}
					else if (ident is null)
					{
						identCheck = false;
					}
				}
				else if (ident != null)
				{
					// A failed parse may still return an ident; its location is removed and the
					// out value cleared so the caller sees no ident.
					ident.DeleteLocation(xRefs.NetId, xRefs.UId);
					ident = null;
				}
			}
			return identCheck;
		}

		/// <summary>
		/// Returns the trimmed input unchanged for real constants, absolute operands, plain
		/// identifiers, REF( expressions and constant literals; null becomes an empty string. Any
		/// other input is split into path parts, each part is normalized by ParseInputString with
		/// its "#" or "P#" prefix kept, and the parts are joined again with dots.
		/// </summary>
		private string ParseInputFLG(string input, TypeClass expectedType = TypeClass.All, bool isArrayIndex = false, bool tryParseInput = false)
		{
			input = input?.Trim() ?? string.Empty;
			string returnInput = input;

			if (ParserUtilities.IsRealConst(input))
				return returnInput;
			if (ParserUtilities.IsAbsoluteOperand(CurrentMnemonic, input))
				return returnInput;
			if (ParserUtilities.IsStep7PlusIdent(input))
				return returnInput;
			if (input.StartsWith("REF(", StringComparison.InvariantCultureIgnoreCase)) //#61056 REF is only allowed as parameter of user defined FBI
				return returnInput;
			if (string.IsNullOrEmpty(input))
				return "";

			string[] splittedInput = SplittedPath(input);
			int offset = 0;
			// The prefix offset lets the quote test below look at the first character after "#" or
			// "P#".
			if (input.IndexOf("#") == 0 && input.Length > 1)
				offset = 1;
			else if (input.IndexOf("P#", StringComparison.InvariantCultureIgnoreCase) == 0 && input.Length > 2)
				offset = 2;

			// Fully quoted input, or input of a single character, stays one part. A single
			// character that counts as special is wrapped in quotes first.
			if ((input.Substring(offset, 1).Equals("\"") && input.Substring(input.Length - 1, 1).Equals("\"")) || input.Length < 2)
			{
				splittedInput = new string[1];
				if (StringUtils.HasSpecialCharacter(input) && input.Length < 2) //only add quotes if it is not yet existing
					input = "\"" + input + "\"";
				splittedInput[0] = input;
			}
			else if (input.Length > 3 && input.IndexOf("[") > 0 && input.LastIndexOf("]") != -1 && input.IndexOf("[") + 1 <= input.LastIndexOf("]")) //Array Access need 1 position between brackets at least => A[1] = 4 Chars
			{
				if (splittedInput.Length > 1) //Array Access is not a typical splitt...
				{
					if (!CheckBracked(splittedInput))
					{
						splittedInput = new string[1];
						splittedInput[0] = input;
					}
				}
			}
			else if (IsConstantInput(input))
				return returnInput;

			// Parts that are empty, fully quoted, or shorter than two characters after their
			// prefix are left as they are.
			for (int i = 0; i < splittedInput.Length; i++)
			{
				string splitChar = "";
				string parseLeft = splittedInput[i];
				if (parseLeft.IndexOf("#") == 0) //followed by datatype
				{
					parseLeft = parseLeft.Substring(1);
					splitChar = "#";
				}
				else if (parseLeft.IndexOf("P#", StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					parseLeft = parseLeft.Substring(2);
					splitChar = "P#";
				}
				if (parseLeft.Length == 0)
					continue;
				if (parseLeft.Substring(0, 1).Equals("\"") && parseLeft.Substring(parseLeft.Length - 1, 1).Equals("\""))
					continue;
				if (parseLeft.Length < 2) //String with 1 length througnout below path. Substring wouldn't work
					continue;

				splittedInput[i] = splitChar + ParseInputString(parseLeft, expectedType, isArrayIndex, tryParseInput);
			}

			//Join the splitted input back together
			string resultString = string.Join(".", splittedInput);

			//#8645921: empty struct tags appeared in the code behind and caused incorrect signals
			// misc check: don't parse anything surrounded by double quotes, except something like """xyz"""
			if (input.Length + 2 == resultString.Length && resultString.Length > 3
				&& resultString[0] == '"' && resultString[1] == '"'
				&& resultString[resultString.Length - 1] == '"')
			{
				resultString = resultString.Substring(1, resultString.Length-2);
			}
			return resultString;
		}

		/// <summary>
		/// Splits at dots that lie outside double quotes; each quote character toggles the in-quote
		/// state. Example: for "\"a.b\".c", the dot at index 2 is inside quotes and the dot at
		/// index 5 is not, giving "\"a.b\"" and "c". Adjacent or trailing dots produce empty parts,
		/// so joining with dots rebuilds the original spacing. Input whose first dot is at position
		/// 0, or that has no dot, is returned as a single part.
		/// </summary>
		private string[] SplittedPath(string input)
		{
			List<string> splittedInput = new();
			bool isInQuotes = false;
			List<char> charInput = input.ToList();
			//first Character of p.e. ".test.inner" should be not splitted
			List<int> positionsToSplit = new();
			//if there is a string which contains a '.' inside the quotes, need to check where are the quotes.
			if (input.IndexOf('.') > 0)
			{
				for (int i = 0; i < charInput.Count; i++)
				{
					if (charInput[i] == '"')
					{
						isInQuotes = !isInQuotes;
					}
					else if (!isInQuotes && charInput[i] == '.')
					{
						positionsToSplit.Add(i);
					}
				}

				if (positionsToSplit.Count > 0)
				{
					int startOfSplittedInput = 0; //start at beginning of input
					for (int i = 0; i < positionsToSplit.Count; i++)
					{
						if (startOfSplittedInput == positionsToSplit[i])
						{
							splittedInput.Add(""); // this will be parsed, get a "" and add "" to the return string again. 
							startOfSplittedInput = positionsToSplit[i] + 1;
						}
						else
						{
							splittedInput.Add(input.Substring(startOfSplittedInput, positionsToSplit[i] - startOfSplittedInput));
							startOfSplittedInput = positionsToSplit[i] + 1;
						}
						if (i + 1 == positionsToSplit.Count)
						{
							if (startOfSplittedInput <= input.Length) //if Array Access ... x[1].testvar
							{
								splittedInput.Add(input.Substring(startOfSplittedInput));
							}
							else
							{
								//Array Access case: x[1].testvar
								splittedInput.Add(""); // this will be parsed, get a "" and add "" to the return string again. 
							}
						}
					}
				}
				else
				{
					splittedInput.Add(input);
				}
			}
			else
			{
				splittedInput.Add(input);
			}
		
			return splittedInput.ToArray();
		}

		/// <summary>
		/// True only when the number of double quotes is nonzero and even. Example: "a\"b\"" has
		/// two quotes and gives true; "\"a" has one and gives false; text with no quotes gives
		/// false.
		/// </summary>
		private bool CheckQuotes(string input)
		{
			char[] parseInside = input.ToCharArray();
			int quoteDetected = 0;
			for (int i = 0; i < parseInside.Length; i++)
			{
				if (parseInside[i] == '"')
				{
					quoteDetected++;
				}
			}

			if (quoteDetected != 0)
			{
				if (quoteDetected % 2 == 0)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Each part must contain as many '[' as ']'. Only the counts are compared, so the order of
		/// the brackets is not checked.
		/// </summary>
		private bool CheckBracked(string[] splittedInput)
		{
			foreach (string inSplitt in splittedInput)
			{
				char[] parseInside = inSplitt.ToCharArray();
				int bracketsOpen = 0;
				for (int i = 0; i < parseInside.Length; i++)
				{
					if (parseInside[i]== '[')
					{
						bracketsOpen++;
					}
					if (parseInside[i] == ']')
					{
						bracketsOpen--;
					}
				}
				if (bracketsOpen != 0)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Normalizes one path part. Absolute operands, plain identifiers, text shorter than two
		/// characters and fully quoted text are returned unchanged.
		/// </summary>
		private string ParseInputString(string input, TypeClass expectedType, bool isArrayIndex, bool tryParseInput)
		{
			if (ParserUtilities.IsAbsoluteOperand(CurrentMnemonic, input)) //#8626731
				return input;
			if (ParserUtilities.IsStep7PlusIdent(input)) //#8626731
				return input;
			if (input.Length < 2 || (input.Substring(0, 1).Equals("\"") && input.Substring(input.Length - 1, 1).Equals("\""))) //Substring with a 0 length string doesn't make sense.
				return input;

			// Array access requires a '[' after the first character and a ']' as the last
			// character. The name is the text before the last '[' and the index is the text
			// between that '[' and the final ']'. Example: "arr[i]" gives name "arr" and index
			// "i", while "a[i][j]" gives name "a[i]" and index "j". Each piece goes back through
			// ParseInputFLG, and the index is marked as an array index.
			if (input.IndexOf("[") > 0 && input.LastIndexOf("]") != -1 && input.LastIndexOf("]") == input.Length - 1 && input.IndexOf("[") + 1 <= input.LastIndexOf("]")) //Array Access
			{
				string arrayName = input.Substring(0, input.LastIndexOf("["));
				string accessIndex = input.Substring(input.LastIndexOf("[") + 1, input.LastIndexOf("]") - 1 - input.LastIndexOf("["));
				string restOfTheString = input.Substring(input.LastIndexOf("]") + 1);

				arrayName = ParseInputFLG(arrayName, expectedType); //The arrayName has same Type as current expectedType
				accessIndex = ParseInputFLG(accessIndex, expectedType, true); //AccessIndex is the IndexType or INT
				restOfTheString = ParseInputFLG(restOfTheString, expectedType);

				return arrayName + "[" + accessIndex + "]" + restOfTheString;
			}
			// Text that passes the dollar check is left unquoted, unless it ends with an
			// underscore. Example: "abc_" becomes "\"abc_\"".
			if(CheckInputStringForDollarBeforeSpecChar(input, expectedType))
			{
				//#19632: DB real member variables starting with a dollar showed up as symbolic constants in the runtime
				if (input.LastIndexOf("_") + 1 == input.Length)
				{
					return "\"" + input + "\"";
				}
				else
				{
					return input;
				}
			}
			if (isArrayIndex)
			{
				// An index list is split at commas, and each entry is trimmed and normalized as a
				// plain part. Example: "i, j" gives "i" and "j", both short enough to stay
				// unchanged, and the result is "i,j".
				string[] splits = input.Split(',');
				for (int i = 0; i < splits.Length; ++i)
				{
					splits[i] = ParseInputString(splits[i].Trim(), expectedType, isArrayIndex: false, tryParseInput);
				}
				return String.Join(",", splits);
			}
			if (StringUtils.HasSpecialCharacter(input)) 
			{
				// Among texts with special characters, whole integers stay as they are. With
				// tryParseInput set, text with an even number of quotes also stays; anything else
				// is wrapped in double quotes.
				if (long.TryParse(input, out _))
					return input;
				if(tryParseInput && CheckQuotes(input))
					return input;
				else
					return "\"" + input + "\"";
			}
			
			if (input.LastIndexOf("_") == input.Length)
			{
				return "\"" + input + "\"";
			}
			return input;
		}

		/// <returns> true if the string given is parseable
		/// when without context. </returns>
		private static bool IsConstantInput(string input)
		{
			if (input.IndexOf("#") > 0) //TypeWord followd by datatype
			{
				string tmpString = input.Substring(0, input.IndexOf("#")).ToLower(CultureInfo.InvariantCulture);
				switch (tmpString)
				{
					case "bcd":
					case "s5t":
					case "tod":
					case "dt":
					case "lt":
					case "16":
					case "10":
					case "2":
					case "8":
					case "b":
					case "c":
					case "d":
					case "l":
					case "t":
						return true;
					default:
						if (OperandTypeParser.ParseOperandType(tmpString) != null) //#41448 ==> PLC-QM-41448 : constant with the DATE Type is not accepted and the check fails.
						{
							return true;
						}
						return false;
				}

			}
			// Text enclosed in single quotes, or shorter than two characters, is treated as a
			// constant.
			if ((input.Substring(0, 1).Equals("'") && input.Substring(input.Length - 1, 1).Equals("'")) || input.Length < 2)
				return true;

			return false;
		}

		// #18937: need to parse dollar signs before various special characters
		private static bool CheckInputStringForDollarBeforeSpecChar(string input, TypeClass type)
		{
			char[] parsingCharInput = input.ToCharArray();

			for (int i = 0; i < parsingCharInput.Length; i++)
			{
				int checkFirst = 0;
				if (i > 1)
					checkFirst = i - 1;
				switch (parsingCharInput[i])
				{
					case '.':
						break;
					case ' ':
					case '\'':
					case ',':
					case '/':
						if (parsingCharInput[checkFirst] != '$')
							return false;
						break;
					case '-':
						if (parsingCharInput[checkFirst] != '$' && type != TypeClass.String && type != TypeClass.Timer && !IsNumericOrDateTimeValue(input))
							return false;
						break;
				}
			}

			if (StringUtils.HasSpecialCharacter(input))
				return false;
			else
				return true;
		}

		/// <summary>
		/// Tries an invariant-culture floating-point parse, then two exact date formats, then a
		/// TimeSpan parse, and stops at the first success. Example: "-1.5" succeeds at the
		/// floating-point step.
		/// </summary>
		private static bool IsNumericOrDateTimeValue(string value)
		{
			var result = double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out _);

			if (!result)
			{
				result = DateTime.TryParseExact(value, "yyyy-M-d-H:m:s.FFF", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
				if (!result)
				{
					result = DateTime.TryParseExact(value, "yyyy-M-d", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
					if (!result)
					{
						result = TimeSpan.TryParse(value, out _);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Tokenizes the text with the current mnemonic and logs VAR_NAME_NOT_VALID if that fails.
		/// It also rejects text whose last token is a dot, and two-token text that ends in an
		/// integer when the first token is not a name, dot, integer, double integer or "BOOL". Each
		/// rejection logs its own error.
		/// </summary>
		private bool CheckInputString(string input, int uid)
		{
			bool identCheck = true;
			input = input?.Trim() ?? string.Empty;

			if (!ParserUtilities.StringToTokenArray(CurrentMnemonic, input, out var splittedInput, out var splitTypes))
			{
				// tokenization failure
				NetCheckErrorLogger.GenerateError(uid, BlockLogicError.VAR_NAME_NOT_VALID, input);
				identCheck = false; // error: var name not valid
			}
			if (identCheck && splittedInput != null && splittedInput.Length != 0)
			{
				if (splittedInput[splittedInput.Length - 1].Equals("."))
				{
					NetCheckErrorLogger.GenerateError(uid, BlockLogicError.WRONG_FORMAT_IDENT_GENERATE, Array.Empty<object>()); //use error because generation type gets not called. 
					identCheck = false; //#35628: Input string end with a dot will be combined with a constant int number (|.| + x = d#x)
				}
				else if (splittedInput.Length == 2 && splitTypes[splittedInput.Length - 1] == TokenType.INT_NUMBER && //if last is a int  and something with a name or a dot or start with a boolean 
					splitTypes[0] != TokenType.NAME && splitTypes[0] != TokenType.DOT && splitTypes[0] != TokenType.INT_NUMBER && splitTypes[0] != TokenType.DOUBLEINT_NUMBER && !splittedInput[0].Equals("BOOL", StringComparison.InvariantCultureIgnoreCase))
				{
					NetCheckErrorLogger.GenerateError(uid, BlockLogicError.VAR_NAME_NOT_VALID, splittedInput[splittedInput.Length - 1]);
					identCheck = false; //#35628: Input string lead with a number will be recognized as constant
				}
			}
			return identCheck;
		}

		/// <summary>
		/// Resolves the label for a pin. A recheck with a stored reference id reuses that label and
		/// clears Symbol if it no longer exists. A user edit creates a new label from the pin text,
		/// replacing any label found before. The label name must be a plain identifier before the
		/// full validity check runs, and labelName stays empty when no label was found.
		/// </summary>
		private void CheckIdentLabel(IFlgCheckOperand checkPin, CrossRefLocation xrefLocation)
		{
			bool identCheck;
			ILabel label;

			if (checkPin.RefId != 0 && checkPin.Reason == FlgSyntaxCheckReason.Recheck)
			{
				label = IdentManager.Get(checkPin.RefId) as ILabel;
				if (label == null)
				{
					checkPin.Symbol = "";
				}
			}
			else
			{
				label = IdentManager.Get(checkPin.RefId) as ILabel;
			}

			if (checkPin.Reason == FlgSyntaxCheckReason.User)
			{
				label = (ILabel)IdentManager.IdentFactory.CreateIdent(xrefLocation, checkPin.Text, OperandScope.Label, AccessModifier.NoAccess);
			}

			string labelName = "";
			if (label != null)
			{
				checkPin.Symbol = labelName = label.Display();
				checkPin.RefId = label.RefId;
			}

			if (!ParserUtilities.IsStep7PlusIdent(labelName))
			{
				NetCheckErrorLogger.GenerateError(checkPin.Operand.UId, BlockLogicError.VAR_NAME_NOT_VALID, labelName);
				identCheck = false;
			}
			else
			{
				identCheck = CheckIsIdentValidFLG(checkPin.Operand.UId, label, labelName, GateCheckExceptionRule.None, false, out List<ErrorInfo> errorInfos);
				NetCheckErrorLogger.GenerateError(errorInfos);
			}

			checkPin.Valid = identCheck;
		}

		/// <summary>
		/// Copies the ident's reference id and display text into the pin and marks it valid, then
		/// sets Absolute by ident kind. Direct types leave Absolute untouched.
		/// </summary>
		private void PrepareCheckPin(IFlgCheckOperand checkPin, IIdent ident)
		{
			checkPin.RefId = ident.RefId;
			checkPin.Symbol = ident.Display();
			checkPin.Valid = true;

			if (ident is IDirectType)
				return;

			if (ident is IAddress address)
			{
				IIdent storageIdent = IdentManager.Get(address.SimaticStorageRefID);
				// Addresses show the absolute display of their storage, except in Plus scope or
				// when the storage id does not resolve to storage; then Absolute is empty.
				if (Parent.PLC.PlcScope != PlcScope.Plus && storageIdent is ISimaticStorage simaticStorage)
					checkPin.Absolute = simaticStorage.AbsDispString;
				else
					checkPin.Absolute = string.Empty;
			}
			else if (ident.Scope == OperandScope.Global)
			{
				// Type-safe or symbolic-only global accesses get an empty Absolute and skip the
				// storage override at the end.
				if (ident is IGlobalAccess globalAccess && (IsTypeSafeGlobalAccess(globalAccess) || globalAccess.IsSymbolicOnly))
				{
					checkPin.Absolute = string.Empty;
					return;
				}

				if (ident is IConstant globalConstant)
				{
					// Constants show their AbsDispString, or their value text when that string is
					// empty.
					if (globalConstant.AbsDispString.Length != 0)
						checkPin.Absolute = globalConstant.AbsDispString;
					else
						checkPin.Absolute = globalConstant.ConstantValue.ValueString;
				}

				if (ident is ITypeOperand typeOperand)
				{
					// Builds "%", then the block type name, then the number; for example, block
					// type X with number 3 gives "%X3".
					checkPin.Absolute = "%" + typeOperand.BlockType.ToString() + typeOperand.Number.ToString();
				}
			}
			else if (ident.Scope == OperandScope.Local)
			{
				if (ident is IConstant localConstant)
				{
					if (localConstant.AbsDispString.Length != 0)
						checkPin.Absolute = localConstant.AbsDispString;
					else
						checkPin.Absolute = localConstant.ConstantValue.ValueString;
				}
			}

			// Runs after the scope branches, so a storage ident's AbsDispString replaces any value
			// set above; addresses are excluded so their storage-based text stays.
			if (ident is IStorage storage && ident is not IAddress)
			{
				checkPin.Absolute = storage.AbsDispString;
			}
		}
	}
}
