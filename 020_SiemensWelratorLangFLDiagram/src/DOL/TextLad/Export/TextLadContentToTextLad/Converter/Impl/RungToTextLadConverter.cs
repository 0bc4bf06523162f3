using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.Converter.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.RungElements;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Parser.Impl.Constants;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.Lang.PLArchive;
using Siemens.Welrator.Lang.ResourceHandling.DOLInternal;
using Siemens.Welrator.Lang.Brivobex.AWLExternal;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CallParameter = Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataImpl.CallParameter;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.Converter.Impl
{
	/// <summary>
	/// The instance keeps mutable state between helpers: the negation flags are set while a call's
	/// templates are printed and are consumed by ConvertCall for that same call.
	/// </summary>
	internal class RungToTextLadConverter : IRungToTextLadConverter
	{
		/// <summary>
		/// Dependencies come from the caller: the logger receives label diagnostics, and
		/// TextLadLinePrefix starts every emitted line. CompileUnit is used for language detection,
		/// MLC id lookup and the restricted-symbol provider.
		/// </summary>
		public interface IServices
		{
			ITextLadErrorLogger TextLadErrorLogger { get; }
			string TextLadLinePrefix { get; }

			ICompileUnit CompileUnit { get; }
		}
		private IServices Services { get; }

		private readonly IRungManager m_RungManager;
		private readonly IList<ICallPartData> m_CallPartDatas;
		/// <summary>
		/// Computed once in the constructor, so the FBD classic layout is fixed for the lifetime of
		/// the instance.
		/// </summary>
		private readonly bool m_IsFbdClassic;

		/// <summary>
		/// Set by the member PrintTemplateOnly and PrintTypeTemplateOnly when they meet a
		/// NegatedLineIn/NegatedLineOut marker. Cleared at the end of every ConvertCall.
		/// </summary>
		private bool m_NegatedLineIn;
		private bool m_NegatedLineOut;

		public RungToTextLadConverter(
			IServices services,
			IRungManager rungManager,
			IList<ICallPartData> callPartDatas)
		{
			Services = services ?? throw new ArgumentNullException(nameof(services));
			m_RungManager = rungManager ?? throw new ArgumentNullException(nameof(rungManager));
			m_CallPartDatas = callPartDatas ?? throw new ArgumentNullException(nameof(callPartDatas));
			// A null CompileUnit makes both language comparisons false, so FBD classic then stays
			// off even with the toggle enabled.
			m_IsFbdClassic = FeatureCICD.IsFeatureEnabled(SubFeatureCICD.FbdClassic)
				             && (Services.CompileUnit?.ProgrammingLanguage == ProgrammingLanguage.FBD
				                 || Services.CompileUnit?.ProgrammingLanguage == ProgrammingLanguage.FBD_S7);
		}

		/// <summary>
		/// Returns true in every case that reaches the end. Problems are either logged (label) or
		/// thrown as TextLadException from the call lookup and parameter direction helpers. Every
		/// rung is followed by a newline, so non-empty output ends with one.
		/// </summary>
		public bool TryConvertRungsToTextLad(out string textLad)
		{
			var result = new StringBuilder();
			var label = ConvertLabel(m_RungManager.Label);
			if (label != null)
			{
				result.AppendLine(label);
			}
			
			foreach (var rung in m_RungManager.Rungs)
			{
				result.AppendLine(ConvertRung(rung));
			}

			textLad = result.ToString();
			return true;
		}

		private string ConvertLabel(string label)
		{
			if (label != null)
			{
				// An invalid label is only logged and is still emitted. For example, "my label"
				// logs TL_INVALID_LABEL and still yields prefix + "Label(my label)".
				if (label.Contains(" ") || label.Length > 256)
				{
					Services.TextLadErrorLogger.LogMessage(TextLadMessageId.TL_INVALID_LABEL, new object[] { label });
				}
			}
			// A null label produces no line at all, and the caller then skips it.
			return label is null ? null : Services.TextLadLinePrefix + "Label(" + label + ")";
		}

		private string ConvertRung(IRung rung)
		{
			var result = new StringBuilder();
			// The title and suffix look at the full element list, while the body loop uses the
			// trimmed list. For [Powerrail, Call 5, Wire 7] this gives "RUNG wire#powerrail", the
			// call 5 line, and "END_RUNG wire#w7".
			result.AppendLine(GetRungTitle(rung));

			var listRungElements = GetElementsWithoutPowerrailOrWireAtTheBeginningAndTheEnd(rung);
			foreach (var element in listRungElements)
			{
				// Element types other than Call and Wire in the middle of a rung, such as a
				// Powerrail, are passed over and produce no line.
				switch (element.RungElementType)
				{
					case RungElementType.Call:
						result.AppendLine(ConvertCall(element));
						break;

					case RungElementType.Wire:
						result.AppendLine(ConvertWire(element));
						break;
				}
			}

			// Uses Append rather than AppendLine because TryConvertRungsToTextLad adds the newline
			// after each rung.
			result.Append(GetRungSuffix(rung));

			return result.ToString();
		}

		private string ConvertWire(IRungElement element)
		{
			// An element with Id 7 becomes prefix + "    wire#w7", the same wire naming used in
			// titles, suffixes and parameter operands.
			return Services.TextLadLinePrefix + "    " + "wire#" + "w" + element.Id.ToString();
		}

		private string ConvertCall(IRungElement element)
		{
			var result = new StringBuilder();
			var callPart = GetCallPart(element.Id);
			// Everything below works on these derived lists rather than on callPart.Parameters and
			// callPart.Templates, so empty line parameters never reach the parameter list.
			ConvertNegatedLineParametersToTemplates(callPart, out var callParameters, out var callTemplates);

			// Three layouts follow. FBD classic puts the brace block on its own line before the
			// name. The TextLad layout puts the block inline and then breaks the line before the
			// name. With TextLad off, the name comes first and the templates follow it.
			if (FeatureCICD.IsFeatureEnabled(SubFeatureCICD.TextLad))
			{
				if (m_IsFbdClassic)
				{
					// Must run before the NOT check below, because printing the marker templates
					// is what sets m_NegatedLineIn and m_NegatedLineOut.
					var convertedTemplates = AddConvertedCallTemplatesForFBD(callPart.CommentId, callTemplates);
					// Null or whitespace-only text means there is nothing worth a block, for
					// example when every template has its default value and no MLC id exists.
					if (!string.IsNullOrEmpty(convertedTemplates?.Trim()))
					{
						if (result.ToString().Contains("}"))
						{
							RemoveLastTemplateEnd(result);
						}
						else
						{
							// In FBD classic with no templates but an MLC id, this yields "    {
							// S7_MLC := "id" }", a newline, and the indented call name.
							result.Append(Services.TextLadLinePrefix + "    {");
						}
						result.Append(convertedTemplates);
						result.Append("}").AppendLine();
						if (callPart.CommentId > 0 && callTemplates.Count == 0)
						{
							result.Append(Services.TextLadLinePrefix + "    ");
						}
					}
					else if (callTemplates.Count == 0)
					{
						result.Append(Services.TextLadLinePrefix + "    ");
					}

					// When templates exist, the call name goes on a fresh indented line after the
					// block, even if the block was left out because all values were defaults.
					if (callTemplates.Count > 0)
					{
						result.Append(Services.TextLadLinePrefix + "    ");
					}
				}
				else
				{
					result.Append(Services.TextLadLinePrefix + "    ");
					// Here the local template printer inside AddConvertedCallTemplates is used,
					// which does not set the negation flags. Marker templates are written as plain
					// names inside the braces instead.
					AddConvertedCallTemplates(result, callPart.CommentId, callTemplates);
					if (callPart.CommentId > 0 && callTemplates.Count == 0)
					{
						result.AppendLine();
						result.Append(Services.TextLadLinePrefix + "    ");
					}

					if (callTemplates.Count > 0)
					{
						result.AppendLine();
						result.Append(Services.TextLadLinePrefix + "    ");
					}
				}

				// NOT before the name comes only from a NegatedLineIn marker seen by the member
				// template printers.
				if (m_NegatedLineIn)
				{
					result.Append("NOT ");
				}
				result.Append(callPart.CallPartName);
			}
			else
			{
				result.Append(Services.TextLadLinePrefix + "    " + callPart.CallPartName);
				AddConvertedCallTemplates(result, callPart.CommentId, callTemplates);
				if (callPart.CommentId > 0 && callTemplates.Count == 0)
				{
					result.AppendLine();
					result.Append(Services.TextLadLinePrefix + "    ");
				}
			}

			AddConvertedCallParameter(callPart, result, callParameters, element.Id);
			if (m_NegatedLineOut)
			{
				result.Append(" NOT");
			}

			// Reset so that a negation found for one call never carries over to the next call or
			// rung.
			m_NegatedLineIn = m_NegatedLineOut = false;
			return result.ToString();
		}

		/// <summary>
		/// Returns an empty string for a comment id of zero or less without touching the compile
		/// unit. Otherwise the id is mapped in the CodeView context, and the result is the
		/// assignment text S7_MLC := "&lt;id&gt;" when the mapper returns a non-empty id. The cast
		/// of Parent throws InvalidCastException if the parent is not an IBusinessLogicObject.
		/// </summary>
		private String GetMlcId(int commentId)
		{
			if (commentId > 0)
			{
				var resolver = Services.CompileUnit.Parent.GetWorkingContext().DlcResolver;
				var mlcFactory = resolver.Get<IMlcEnvironmentFactory>();
				var mapper = mlcFactory.GetMlcMapper(Services.CompileUnit.Parent.GetWorkingContext(),
				                                     ((Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject)Services.CompileUnit.Parent)
				                                     .CoreObject);
				var commentMlcId = mapper.GetMlcId(commentId.ToString(), Services.CompileUnit.RefID,
				                                   MlcContextType.CodeView);
				if (!String.IsNullOrEmpty(commentMlcId))
					return "S7_MLC := \"" + commentMlcId + "\"";
			}

			return String.Empty;
		}

		/// <summary>
		/// Writes a three-line block: an opening brace, the MLC assignment indented like a call
		/// parameter, and a closing brace, each line starting with the line prefix.
		/// </summary>
		private void PrintMlc(StringBuilder output, string commentMlcId)
		{
			AppendIndentedLine(output, "{", "    ");
			AppendIndentedLine(output, "S7_MLC := \"" + commentMlcId + "\"", TextLadConfig.IndentionOfCallParameter);
			AppendIndentedLine(output, "}", "    ");
		}

		private void AppendIndentedLine(StringBuilder output, string text, string indentation)
		{
			output.Append(Services.TextLadLinePrefix + indentation);
			output.AppendLine(text);
		}

		/// <summary>
		/// Reopens the last brace block so more entries can be added to it. The last "}" is
		/// removed, then everything from the newline before it to the end is cut, and "; " is
		/// appended as a separator. prevIndex is searched in the original text, which stays valid
		/// because the only removal so far lies at or after it. With no newline before the brace,
		/// only the brace is dropped.
		/// </summary>
		private void RemoveLastTemplateEnd(StringBuilder output)
		{
			string text = output.ToString();
			int index = text.LastIndexOf("}");

			if (index >= 0)
			{
				output.Remove(index, "}".Length);

				int prevIndex = text.LastIndexOf(Environment.NewLine, index);
				if (prevIndex >= 0)
				{
					output.Remove(prevIndex, output.Length - prevIndex);
				}
				output.Append("; ");
			}
		}
		
		// This function moves external negation from parameters of callpart to templates.
		private static void ConvertNegatedLineParametersToTemplates(ICallPartData callPart, out IList<ICallParameter> parameters, out IList<ICallTemplate> templates)
		{
			// Every LineIn is copied with its operand cleared, so the next filter drops every
			// LineIn. A LineOut is dropped only when its operand is null or empty. For example,
			// [negated LineIn "a", IN "x", negated LineOut ""] gives parameters [IN] and adds the
			// templates NegatedLineIn and NegatedLineOut.
			IList<ICallParameter> allParameters = callPart.Parameters.Select(p => RemoveOperandFromLineInParameter(p)).ToList();
			parameters = allParameters.Where(p => !IsLineInOrLineParameterEmptyIgnoreNegation(p)).ToList();
			
			// A negated LineOut that has an operand stays in the parameter list and also yields a
			// NegatedLineOut marker.
			var remainingTemplates = allParameters
				.Where(p => IsNegatedLineInOrLineParameter(p))
				.Select(p => new CallTemplate()
				{
					Name = p.ParameterKind == ParameterKind.LineIn ? "NegatedLineIn" : "NegatedLineOut",
					DoNotWriteValue = true
				});
			// ToList materialises the lazy marker query once, after the original templates, so
			// markers always come last.
			templates = callPart.Templates.Concat(remainingTemplates).ToList();
		}

		private static ICallParameter RemoveOperandFromLineInParameter(ICallParameter p)
		{
			// Other parameter kinds are returned as the same object, so later changes to them,
			// such as operand quoting, act on the call part's own parameters.
			if (p.ParameterKind != ParameterKind.LineIn) return p;

			return new CallParameter()
			{
				ParameterKind = p.ParameterKind,
				Name = p.Name,
				Negated = p.Negated,
				Operand = null,
				ParameterDirection = p.ParameterDirection
			};
		}

		private static bool IsNegatedLineInOrLineParameter(ICallParameter p)
		{
			if (p == null) { return false; }
			if (p.ParameterKind != ParameterKind.LineIn && p.ParameterKind != ParameterKind.LineOut) { return false; }
			// A null Negated counts as not negated.
			if (!p.Negated.HasValue || !p.Negated.Value) { return false; }

			return true;
		}

		/// <summary>
		/// Negation is ignored here on purpose: a negated empty line parameter is still removed
		/// from the list, and its negation survives only as a marker template.
		/// </summary>
		private static bool IsLineInOrLineParameterEmptyIgnoreNegation(ICallParameter p)
		{
			if (p == null) { return false; }
			if (p.ParameterKind != ParameterKind.LineIn && p.ParameterKind != ParameterKind.LineOut) { return false; }
			if (!String.IsNullOrEmpty(p.Operand)) { return false; }

			return true;
		}

		private void AddConvertedCallParameter(ICallPartData callPart, StringBuilder output,
			IList<ICallParameter> callParameters, int partId)
		{
			// Writes one parameter as name and direction (when requested), negation and operand.
			// FBD classic writes "NOT " after the direction, just before the operand. The other
			// layouts write "{ Negated } " before the name. Without a name, the negation text gets
			// no trailing space.
			void PrintParameterOnly(ICallParameter callParameter, bool printNameAndDirection, string operandDecorator = "")
			{
				if (m_IsFbdClassic)
				{
					if (printNameAndDirection)
					{
						output.Append(GetParameterName(callPart, callParameter));
						output.Append(GetParameterDirection(callParameter));
					}
					if (callParameter.Negated.HasValue)
					{
						if (callParameter.Negated.Value)
						{
							output.Append("NOT");
							if (printNameAndDirection)
							{
								output.Append(" ");
							}
						}
					}
				}
				else
				{
					if (callParameter.Negated.HasValue)
					{
						if (callParameter.Negated.Value)
						{
							output.Append("{ Negated }");
							if (printNameAndDirection)
							{
								output.Append(" ");
							}
						}
					}
					if (printNameAndDirection)
					{
						output.Append(GetParameterName(callPart, callParameter));
						output.Append(GetParameterDirection(callParameter));
					}
				}

				// A parameter wired to another part prints the wire reference instead of its
				// operand, for example "wire#w12", wrapped in operandDecorator on both sides.
				if (m_RungManager.IsWireIdAssignedForPartsParamerter(partId, callParameter.Name))
				{
					output.Append(operandDecorator + "wire#" + "w" +
									  m_RungManager.GetWireIdForPartsParamerter(partId, callParameter.Name) +
									  operandDecorator);
				}
				else
				{
					var restrictedSymbolsDP = Services.CompileUnit.CoreObject.GetWorkingContext()
						.DlcManager
						.Load("Lang.Symbols.DOL.LanguageSupport.KeywordProviderDlc") as
						IRestrictedSymbolsDataProvider;

					// Operands of one character are not rewritten. Longer ones are rewritten only
					// if they start with '#' or contain a dot. Each dot-separated segment that is
					// a restricted symbol or an upper-case data type name is quoted with
					// QuoteBlockName, and the leading '#' is restored afterwards.
					if (!string.IsNullOrEmpty(callParameter.Operand) && callParameter.Operand.Length > 1)
					{
						bool isAbsolute = callParameter.Operand[0] == '#';
						var splitted = isAbsolute ? callParameter.Operand.Substring(1).Split('.') : callParameter.Operand.Split('.');

						if (splitted.Count() > 1 || isAbsolute)
						{
							for (int i = 0; i < splitted.Length; i++)
							{
								if (restrictedSymbolsDP.IsRestrictedSymbol(splitted[i], RestrictedSymbolsGlobalScope.Instance) ||
									HasDataTypeAsName(splitted[i]))
									splitted[i] = TypeDataUtilities.QuoteBlockName(splitted[i]);
							}
							var joinedOperand = string.Join(".", splitted);
							// The rewritten operand is stored back on the parameter object, not
							// just written to the output.
							callParameter.Operand = isAbsolute ? "#" + joinedOperand : joinedOperand;
						}
					}
                    // A null or empty operand is written as a single space.
                    string operand = callParameter.Operand.IsNullOrEmpty() ? " " : operandDecorator + callParameter.Operand + operandDecorator;
					output.Append(operand); // actually this is not nice and syntax prohibits more but
				}											// syntax check if no operand specified
			}
			output.Append("(");
			if (callParameters.Any())
			{
				// A single Name parameter stays inline, padded with spaces when it is an input,
				// for example "( IN := x )". A single parameter of another kind prints only its
				// operand between spaces, for example "( x )".
				if (callParameters.Count == 1)
				{
					var singleCallParameter = callParameters[0];

					if (singleCallParameter.ParameterKind == ParameterKind.Name)
					{
						if (singleCallParameter.ParameterDirection == ParameterDirection.Input)
						{
							output.Append(" ");
						}

						PrintParameterOnly(singleCallParameter, true);

						if (singleCallParameter.ParameterDirection == ParameterDirection.Input)
						{
							output.Append(" ");
						}
					}
					else
					{
						PrintParameterOnly(singleCallParameter, false, " ");
					}
				}
				else if (callParameters.Count > 1)
				{
					// With two or more parameters, each goes on its own line indented by
					// IndentionOfCallParameter and followed by a comma except the last. The
					// closing parenthesis then goes on a new line indented by four spaces.
					var lastCallParameter = callParameters[callParameters.Count - 1];

					foreach (var callParameter in callParameters)
					{
						output.AppendLine();
						output.Append(Services.TextLadLinePrefix + TextLadConfig.IndentionOfCallParameter);
						PrintParameterOnly(callParameter, true);

						if (callParameter != lastCallParameter)
						{
							output.Append(",");
						}
					}
					output.AppendLine();
					output.Append(Services.TextLadLinePrefix + "    ");
				}
			}
			output.Append(")");
		}

		/// <summary>
		/// Builds only the inside of the FBD classic brace block; ConvertCall adds the braces. It
		/// returns null when there are no templates or all are defaults and no MLC id exists. With
		/// an MLC id in those cases it returns " &lt;mlc&gt; ". Otherwise the MLC id and the
		/// templates are joined with "; ", and when an MLC id is present each goes on its own
		/// indented line.
		/// </summary>
		private string AddConvertedCallTemplatesForFBD(int commentId, IList<ICallTemplate> callTemplates)
		{
			var result = new StringBuilder();

			var commentMlcId = GetMlcId(commentId);
			var isCallTemplateEmpty = !callTemplates.Any();
			if (isCallTemplateEmpty)
			{
				if (!string.IsNullOrEmpty(commentMlcId))
				{
					result.Append(" ");
					result.Append(commentMlcId);
					result.Append(" ");
					return result.ToString();
				}
				return null;
			}

			var callTemplateDefaultValues = GetTemplateDefaultValueCount(callTemplates);
			// The count of default-valued templates is compared with the total count. For example,
			// [DisableENO FALSE] with the TextLad toggle on counts 1 of 1 and is treated as having
			// no templates.
			bool isAllTemplateValuesSameAsDefault = callTemplates.Count == callTemplateDefaultValues;
			if (isAllTemplateValuesSameAsDefault)
			{
				if (!string.IsNullOrEmpty(commentMlcId))
				{
					result.Append(" ");
					result.Append(commentMlcId);
					result.Append(" ");
					return result.ToString();
				}

				return null;
			}

			var dataTypePragmaList = callTemplates.Where(ct => ct.Type == "TypeTemplate").ToList();
			// The single template is known to be non-default at this point, because the
			// all-default case returned above. A TypeTemplate goes through
			// HandleDatatypePragmaTemplate, where dataTypePragmaList holds only that template.
			if (callTemplates.Count == 1)
			{
				var singleCallTemplate = callTemplates.Single();

				if (!IsDefaultTemplateValue(singleCallTemplate))
				{
					if (singleCallTemplate.Type == "TypeTemplate")
					{
						if (!string.IsNullOrEmpty(commentMlcId))
						{
							result.AppendLine();
							result.Append(Services.TextLadLinePrefix + TextLadConfig.IndentionOfCallParameter);

							result.Append(commentMlcId);
							result.Append("; ");
							result.AppendLine();
							result.Append(Services.TextLadLinePrefix + TextLadConfig.IndentionOfCallParameter);
							result.Append(HandleDatatypePragmaTemplate(dataTypePragmaList).ToString());
							result.AppendLine();
							result.Append(Services.TextLadLinePrefix + "    ");
						}
						else
						{
							result.Append(" ");
							result.Append(HandleDatatypePragmaTemplate(dataTypePragmaList).ToString());
							result.Append(" ");
						}
					}
					else
					{
						// A NegatedLineIn/NegatedLineOut marker returns an empty string here and
						// only sets its flag. In that case the block can still carry the MLC id
						// alone.
						var callTemplateString = PrintTemplateOnly(singleCallTemplate);
						if (!callTemplateString.IsNullOrEmpty())
						{
							if (!string.IsNullOrEmpty(commentMlcId))
							{
								result.AppendLine();
								result.Append(Services.TextLadLinePrefix + TextLadConfig.IndentionOfCallParameter);

								result.Append(commentMlcId);
								result.Append("; ");
								result.AppendLine();
								result.Append(Services.TextLadLinePrefix + TextLadConfig.IndentionOfCallParameter);
								result.Append(callTemplateString);
								result.AppendLine();
								result.Append(Services.TextLadLinePrefix + "    ");
							}
							else
							{
								result.Append(" ");
								result.Append(callTemplateString);
								result.Append(" ");
							}
						}
						else if (!string.IsNullOrEmpty(commentMlcId))
						{
							result.Append(" ");
							result.Append(commentMlcId);
							result.Append(" ");
						}
					}
				}
			}
			else if (callTemplates.Count > 1)
			{
				IList<String> convertedTemplateList = new List<String>();

				//Need to handle S7_Templates separately so that it can be added in either order.
				if (dataTypePragmaList.Count >= 1)
				{
					convertedTemplateList.Add(HandleDatatypePragmaTemplate(dataTypePragmaList).ToString());
				}

				foreach (var callTemplate in callTemplates)
				{
					// Marker templates are printed here too; they set the negation flags and are
					// skipped because they yield empty text.
					if (!IsDefaultTemplateValue(callTemplate) && callTemplate.Type != "TypeTemplate")
					{
						var callTemplateString = PrintTemplateOnly(callTemplate);
						if (!callTemplateString.IsNullOrEmpty())
						{
								convertedTemplateList.Add(callTemplateString);
							}
					}
				}
				if (convertedTemplateList.Count() == 1)
				{
					if (!string.IsNullOrEmpty(commentMlcId))
					{
						result.AppendLine();
						result.Append(Services.TextLadLinePrefix + TextLadConfig.IndentionOfCallParameter);
						result.Append(commentMlcId);
						result.Append("; ");
						result.AppendLine();
						result.Append(Services.TextLadLinePrefix + TextLadConfig.IndentionOfCallParameter);
						result.Append(convertedTemplateList.Single());
						result.AppendLine();
						result.Append(Services.TextLadLinePrefix + "    ");
					}
					else
					{
						result.Append(" ");
						result.Append(convertedTemplateList.Single());
						result.Append(" ");
					}
				}
				else if (convertedTemplateList.Count() > 1)
				{
					if (!string.IsNullOrEmpty(commentMlcId))
					{
						result.AppendLine();
						result.Append(Services.TextLadLinePrefix + TextLadConfig.IndentionOfCallParameter);
						result.Append(commentMlcId);
						result.Append("; ");
					}
					foreach (var item in convertedTemplateList)
					{
						result.AppendLine();
						if (FeaturePragmaHandlingS7Template.IsFeatureEnabled())
						{
							result.Append(Services.TextLadLinePrefix + TextLadConfig.IndentionOfCallParameter);
						}
						else
						{
							result.Append(Services.TextLadLinePrefix + "    ");
						}

						result.Append(item);
						if (convertedTemplateList.Last() != item)
						{
							result.Append("; ");
						}
					}

					result.AppendLine();
					result.Append(Services.TextLadLinePrefix + "    ");
				}
			}

			return result.ToString();
		}

		private string PrintTemplateOnly(ICallTemplate callTemplate)
		{
			var result = new StringBuilder();
			if (callTemplate.Name == "NegatedLineIn")
			{
				m_NegatedLineIn = true;
			}
			else if (callTemplate.Name == "NegatedLineOut")
			{
				m_NegatedLineOut = true;
			}
			else
			{
				result.Append(callTemplate.Name ?? "");
				if (!callTemplate.DoNotWriteValue)
				{
					if (FeaturePragmaHandlingS7Template.IsFeatureEnabled())
					{
						result.Append(" := \"" + callTemplate.Value + "\"");
					}
					else
					{
						result.Append(" := " + callTemplate.Value);
					}
				}
			}
			return result.ToString();
		}

		/// <summary>
		/// Looks up the comment's MLC id the same way as GetMlcId and writes nothing if the id is
		/// zero or less or the mapping is empty. With the TextLad toggle, the id is written as the
		/// three-line block from PrintMlc. Otherwise it is one line "{S7_MLC := "id"}" followed by
		/// a newline.
		/// </summary>
		private void AddMlcIds(StringBuilder output, ICallPartData callPart)
		{
			if (callPart.CommentId > 0)
			{
				var resolver = Services.CompileUnit.Parent.GetWorkingContext().DlcResolver;
				var mlcFactory = resolver.Get<IMlcEnvironmentFactory>();
				var mapper = mlcFactory.GetMlcMapper(Services.CompileUnit.Parent.GetWorkingContext(),
				                                     ((Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject)Services.CompileUnit.Parent)
				                                     .CoreObject);
				var commentMlcId = mapper.GetMlcId(callPart.CommentId.ToString(), Services.CompileUnit.RefID,
				                                   MlcContextType.CodeView);

				if (string.IsNullOrEmpty(commentMlcId))
				{
					return;
				}

				if (FeatureCICD.IsFeatureEnabled(SubFeatureCICD.TextLad))
				{
					PrintMlc(output, commentMlcId);
				}
				else
				{
					output.Append(Services.TextLadLinePrefix + "    " + "{" + "S7_MLC := " + "\"" + commentMlcId + "\"" +
					              "}");
					output.AppendLine();
				}
			}
		}

		/// <summary>
		/// Like PrintTemplateOnly, but the value is never quoted, because
		/// HandleDatatypePragmaTemplate wraps the whole template list in one pair of quotes.
		/// </summary>
		private string PrintTypeTemplateOnly(ICallTemplate callTemplate)
		{
			var result = new StringBuilder();
			if (callTemplate.Name == "NegatedLineIn")
			{
				m_NegatedLineIn = true;
			}
			else if (callTemplate.Name == "NegatedLineOut")
			{
				m_NegatedLineOut = true;
			}
			else
			{
				result.Append(callTemplate.Name ?? "");
				if (!callTemplate.DoNotWriteValue)
				{
					result.Append(" := " + callTemplate.Value);
				}
			}

			return result.ToString();
		}

		/// <summary>
		/// Returns null for an empty list, so callers only use it when at least one TypeTemplate
		/// exists. One template gives S7_Templates := "T := Int". Several give S7_Templates := "[T1
		/// := Int, T2 := Real]", joined by ", " and closed with ]".
		/// </summary>
		private StringBuilder HandleDatatypePragmaTemplate(IList<ICallTemplate> callTemplates)
		{
			if (callTemplates.Count == 0)
			{
				return null;
			}

			var result = new StringBuilder();
			if (callTemplates.Count == 1)
			{
				var singleCallTemplate = callTemplates.Single();

				string singleCallTemplateString = PrintTypeTemplateOnly(singleCallTemplate);
				result.Append("S7_Templates");
				result.Append(" := ");
				result.Append("\"" + singleCallTemplateString + "\"");
			}
			else if (callTemplates.Count > 1)
			{
				result.Append("S7_Templates");
				result.Append(" := ");
				result.Append("\"[");

				var lastCallTemplate = callTemplates[callTemplates.Count - 1];

				foreach (var callTemplate in callTemplates)
				{
					var callTemplateString = PrintTypeTemplateOnly(callTemplate);
					if (!callTemplateString.IsNullOrEmpty())
					{
						result.Append(callTemplateString ?? "");
						if (callTemplate != lastCallTemplate)
						{
							result.Append(", ");
						}
					}
				}

				result.Append("]\"");
			}

			return result;
		}

		/// <summary>
		/// Appends the template block straight to output. The local PrintTemplateOnly hides the
		/// member of the same name: it writes directly and never sets the negation flags. Empty or
		/// all-default template lists produce "{ &lt;mlc&gt; }" when an MLC id exists, and
		/// otherwise nothing.
		/// </summary>
		private void AddConvertedCallTemplates(StringBuilder output, int commentId, IList<ICallTemplate> callTemplates)
		{
			void PrintTemplateOnly(ICallTemplate callTemplate)
			{
				output.Append(callTemplate.Name ?? "");
				if (!callTemplate.DoNotWriteValue)
				{
					if (FeaturePragmaHandlingS7Template.IsFeatureEnabled())
					{
						output.Append(" := \"" + callTemplate.Value + "\"");
					}
					else
					{
						output.Append(" := " + callTemplate.Value);
					}
				}
			}

			var commentMlcId = GetMlcId(commentId);

			var isCallTemplateEmpty = !callTemplates.Any();
			if (isCallTemplateEmpty)
			{
				if (!string.IsNullOrEmpty(commentMlcId))
				{
					output.Append("{");
					output.Append(" ");
					output.Append(commentMlcId);
					output.Append(" ");
					output.Append("}");
				}
				return;
			}

			var callTemplateDefaultValues = GetTemplateDefaultValueCount(callTemplates);
			bool isAllTemplateValuesSameAsDefault = callTemplates.Count == callTemplateDefaultValues;
			if (isAllTemplateValuesSameAsDefault)
			{
				if (!string.IsNullOrEmpty(commentMlcId))
				{
					output.Append("{");
					output.Append(" ");
					output.Append(commentMlcId);
					output.Append(" ");
					output.Append("}");
				}

				return;
			}

			if (FeatureCICD.IsFeatureEnabled(SubFeatureCICD.TextLad))
			{
				// If output already holds a closed brace block, that block is reopened with
				// RemoveLastTemplateEnd instead of starting a second one.
				if (output.ToString().Contains("}"))
				{
					RemoveLastTemplateEnd(output);
				}
				else
				{
					output.Append("{");
				}
			}
			else
			{
				output.Append("{");
			}

			var dataTypePragmaList = callTemplates.Where(ct => ct.Type == "TypeTemplate").ToList();
			var callTemplateList = callTemplates.Where(ct => ct.Type != "TypeTemplate").ToList();
			// The single template is known to be non-default here. With an MLC id, both the id and
			// the template go on their own indented lines, separated by "; ".
			if (callTemplates.Count == 1)
			{
				var singleCallTemplate = callTemplates.Single();

				if (!IsDefaultTemplateValue(singleCallTemplate))
				{
					if (singleCallTemplate.Type == "TypeTemplate")
					{
						if (!string.IsNullOrEmpty(commentMlcId))
						{
							output.AppendLine();
							output.Append(Services.TextLadLinePrefix + TextLadConfig.IndentionOfCallParameter);

							output.Append(commentMlcId);
							output.Append("; ");
							output.AppendLine();
							output.Append(Services.TextLadLinePrefix + TextLadConfig.IndentionOfCallParameter);
							output.Append(HandleDatatypePragmaTemplate(dataTypePragmaList));
							output.AppendLine();
							output.Append(Services.TextLadLinePrefix + "    ");
						}
						else
						{
							output.Append(" ");
							output.Append(HandleDatatypePragmaTemplate(dataTypePragmaList));
							output.Append(" ");
						}
					}
					else
					{
						if (!string.IsNullOrEmpty(commentMlcId))
						{
							output.AppendLine();
							output.Append(Services.TextLadLinePrefix + TextLadConfig.IndentionOfCallParameter);

							output.Append(commentMlcId);
							output.Append("; ");
							output.AppendLine();
							output.Append(Services.TextLadLinePrefix + TextLadConfig.IndentionOfCallParameter);
							PrintTemplateOnly(singleCallTemplate);
							output.AppendLine();
							output.Append(Services.TextLadLinePrefix + "    ");
						}
						else
						{
							output.Append(" ");
							PrintTemplateOnly(singleCallTemplate);
							output.Append(" ");
						}
					}
				}
			}
			else if (callTemplates.Count > 1)
			{
				// The number of non-default templates; a value of one or less means no "; " is
				// written between non-type templates.
				int callTemplatesCount = callTemplates.Count - callTemplateDefaultValues;
				bool commentMlcIdAppended = false;
				if (dataTypePragmaList.Count >= 1)
				{
					if (!string.IsNullOrEmpty(commentMlcId))
					{
						output.AppendLine();
						output.Append(Services.TextLadLinePrefix + TextLadConfig.IndentionOfCallParameter);

						output.Append(commentMlcId);
						output.Append("; ");
						commentMlcIdAppended = true;
					}

					output.AppendLine();
					output.Append(Services.TextLadLinePrefix + TextLadConfig.IndentionOfCallParameter);
					output.Append(HandleDatatypePragmaTemplate(dataTypePragmaList));
					// Decides whether a separator follows S7_Templates. The default count over all
					// templates is subtracted from the number of non-type templates. For
					// [TypeTemplate T, DisableENO FALSE, Foo 1] this is 2 - 1 = 1, so "; " is
					// written and then Foo follows.
					if (callTemplateList.Count - callTemplateDefaultValues >= 1)
					{
						output.Append("; ");
					}
				}

				if (callTemplateList.Count >= 1)
				{
					// The last non-default, non-type template gets no trailing separator. The
					// match is by object reference.
					var lastCallTemplate = callTemplateList.LastOrDefault(ct => !IsDefaultTemplateValue(ct));

					foreach (var callTemplate in callTemplateList)
					{
						if (!IsDefaultTemplateValue(callTemplate) && callTemplate.Type != "TypeTemplate")
						{
							// The MLC id is written once, before the first template line, if the
							// S7_Templates branch has not already written it.
							if (!commentMlcIdAppended && !string.IsNullOrEmpty(commentMlcId))
							{
								output.AppendLine();
								output.Append(Services.TextLadLinePrefix + TextLadConfig.IndentionOfCallParameter);

								output.Append(commentMlcId);
								output.Append("; ");
								commentMlcIdAppended = true;
							}

							output.AppendLine();
							output.Append(Services.TextLadLinePrefix + TextLadConfig.IndentionOfCallParameter);
							PrintTemplateOnly(callTemplate);
							if (callTemplate != lastCallTemplate && callTemplatesCount > 1)
							{
								output.Append("; ");
							}
						}
					}
				}

				output.AppendLine();
				output.Append(Services.TextLadLinePrefix + "    ");
			}

			output.Append("}");
		}

		private bool IsDefaultTemplateValue(ICallTemplate callTemplate)
		{
			var templateDefaultValues = GetDefaultTemplateValues();
			if (FeatureCICD.IsFeatureEnabled(SubFeatureCICD.TextLad))
			{
				// FBD legacy flag does not show with TextLad C&P
				if (GetDefaultTemplateValues().ContainsKey(callTemplate.Name))
				{
					if (callTemplate.Value == templateDefaultValues[callTemplate.Name])
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Counts templates by the same rule as IsDefaultTemplateValue. Without the TextLad toggle
		/// the count is always zero, so no template is treated as default.
		/// </summary>
		private int GetTemplateDefaultValueCount(IList<ICallTemplate> callTemplates)
		{
			int count = 0;
			if (FeatureCICD.IsFeatureEnabled(SubFeatureCICD.TextLad))
			{
				var templateDefaultValues = GetDefaultTemplateValues();
				foreach (var item in callTemplates)
				{
					if(templateDefaultValues.ContainsKey(item.Name))
					{
						if (item.Value == templateDefaultValues[item.Name])
						{
							count += 1;
						}
					}
				}
			}
			return count;
		}

		/// <summary>
		/// An unnamed parameter takes the name mapped for this instruction from its kind, or the
		/// kind's enum name if no mapping exists. A named parameter containing special identifier
		/// characters is wrapped in double quotes.
		/// </summary>
		private string GetParameterName(ICallPartData callPart, ICallParameter parameter)
		{
			var parameterName = parameter.Name;
			if (string.IsNullOrEmpty(parameterName))
			{
				var newParameterName = InstructionParametersMapper.Instance
					.GetInstructionParameters(callPart.CallPartName)?
					.GetNewParameterName(parameter.ParameterKind.ToString());
				if (!string.IsNullOrEmpty(newParameterName))
				{
					parameterName = newParameterName;
				}
				else
				{
					parameterName = parameter.ParameterKind.ToString();
				}
			}
			else
			{
				var specialIdentCharacter = new SpecialIdentCharacter();
				if (specialIdentCharacter.IsMatch(parameterName))
				{
					parameterName = parameterName.SurroundWith("\"");
				}
			}
			return parameterName;
		}

		/// <summary>
		/// Input gives " := " and Output gives " =&gt; ". Any other direction throws, so every
		/// parameter printed with its name must have one of these two directions.
		/// </summary>
		private string GetParameterDirection(ICallParameter parameter)
		{
			switch (parameter.ParameterDirection)
			{
				case ParameterDirection.Input:
					return " := ";

				case ParameterDirection.Output:
					return " => ";

				default:
					throw new Exception.TextLadException("The parameter direction is Undefined.");
			}
		}

		/// <summary>
		/// Matches on Uid, and the first match wins if ids repeat. A missing id throws, which
		/// aborts the conversion of the whole rung set.
		/// </summary>
		private ICallPartData GetCallPart(int id)
		{
			return m_CallPartDatas.FirstOrDefault(callPart => callPart.Uid == id) ??
					throw new Exception.TextLadException(string.Format("Call Part with {0} not found", id));
		}

		/// <summary>
		/// The header names the rung's source. A leading Call uses the first LineIn with a
		/// non-blank operand, read from the call part's own parameters and not the cleared copies.
		/// A Powerrail gives "wire#powerrail" and a Wire gives "wire#w&lt;id&gt;". Anything else,
		/// and an empty rung, gives plain "RUNG".
		/// </summary>
		private string GetRungTitle(IRung rung)
		{
			var mark = "RUNG";

			var element = rung.Elements.FirstOrDefault();
			if (element == null)
			{
				return Services.TextLadLinePrefix + mark;
			}

			switch (element.RungElementType)
			{
				case RungElementType.Call:
					var callPart = GetCallPart(element.Id);
					var nameParameter = callPart.Parameters?.FirstOrDefault(a => a.ParameterKind == ParameterKind.LineIn && !string.IsNullOrWhiteSpace(a.Operand));
					if (nameParameter != null)
					{
						return Services.TextLadLinePrefix + mark + " " + nameParameter.Operand;
					}
					break;

				case RungElementType.Powerrail:
					return Services.TextLadLinePrefix + mark + " wire#powerrail";

				case RungElementType.Wire:
					return Services.TextLadLinePrefix + mark + " " + "wire#" + "w" + element.Id.ToString();
			}
			return Services.TextLadLinePrefix + mark;
		}

		/// <summary>
		/// Only a trailing wire is named. For a rung ending in Wire 9 this gives "END_RUNG
		/// wire#w9"; an empty rung or any other last element gives plain "END_RUNG".
		/// </summary>
		private string GetRungSuffix(IRung rung)
		{
			string lineSuffix = "END_RUNG";

			var lastElement = rung.Elements.LastOrDefault();
			if (lastElement == null)
			{
				return Services.TextLadLinePrefix + lineSuffix;
			}

			if (lastElement.RungElementType == RungElementType.Wire)
			{
				return Services.TextLadLinePrefix + lineSuffix + " " + "wire#" + "w" + lastElement.Id.ToString();
			}
			return Services.TextLadLinePrefix + lineSuffix;
		}

		/// <summary>
		/// Works on a copy, so the rung itself is not changed. The start and end were already shown
		/// in the title and suffix. A rung made of only [Wire 3] ends up empty here, so it prints
		/// just "RUNG wire#w3" and "END_RUNG wire#w3".
		/// </summary>
		private static IEnumerable<IRungElement> GetElementsWithoutPowerrailOrWireAtTheBeginningAndTheEnd(IRung rung)
		{
			var rungElements = new List<IRungElement>(rung.Elements);
			var firstRungElement = rungElements.FirstOrDefault();
			if (firstRungElement?.RungElementType == RungElementType.Powerrail || firstRungElement?.RungElementType == RungElementType.Wire)
			{
				rungElements.RemoveAt(0);
			}

			if (rungElements.LastOrDefault()?.RungElementType == RungElementType.Wire)
			{
				rungElements.RemoveAt(rungElements.Count - 1);
			}

			return rungElements;
		}
		
		private IDictionary<string, string> GetDefaultTemplateValues()
		{
			// CAUTION: comparison is case invariant here! If the keys need to be case sensitive, don't forget to change !
			var dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
			{
				{ FeaturePragmaHandlingS7Template.IsFeatureEnabled() ? "S7_GenerateENO" : "DisableENO", "FALSE" },
				{ "Type", "AUTO" },
			};
			AddCardinalityDefaultIfNeeded(dict);
			return dict;
		}

		private void AddCardinalityDefaultIfNeeded(IDictionary<string, string> dict)
		{
			if (!FeatureCardinalityRemoval.IsFeatureEnabled())
			{
				dict.Add("Card", "2");
			}
		}

		/// <summary>
		/// Holds the upper-cased names of every TypeClass member except the three listed.
		/// List.Contains compares case-sensitively, so a lower-case operand segment never matches.
		/// </summary>
		private bool HasDataTypeAsName(string name)
		{
			var dataTypeNames = new List<string>(
				Enum.GetValues(typeof(TypeClass))
					.Cast<TypeClass>()
					.Except(new[]
					{
						TypeClass.NotSpecified,
						TypeClass.Undefined,
						TypeClass.Analogue
					})
					.Select(a => a.ToString().ToUpperInvariant()));

			if(dataTypeNames.Contains(name))
			{
				return true;
			}
			return false;
		}
	}
}
