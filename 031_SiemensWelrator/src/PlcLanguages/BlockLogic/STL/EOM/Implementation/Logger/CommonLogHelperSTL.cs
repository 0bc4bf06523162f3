/*
 * Writes indented, readable dumps of STL statements to a StreamWriter for log files. The first
 * five methods forward to CommonLogHelperFLD, which supplies the indentation preamble for a
 * nesting level, ident data output, log file names, log directory creation and string formatting.
 * LogStatementInfo is the entry point. It writes the statement header, then its properties and
 * comments, then its call info and both operands, each nested one or two levels deeper through the
 * private helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Algorithm;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.Logger
{
	/// <summary>
	/// Methods that are needed in every LogHelper for STL
	/// </summary>
	internal static class CommonLogHelperSTL
	{
		public static string GetPreambleForLevel(uint level)
		{
		    return CommonLogHelperFLD.GetPreambleForLevel(level);
        }

		public static bool LogIdentDataInfo(StreamWriter stream, IIdentDataEOM identData, uint printingLevel)
		{
		    return CommonLogHelperFLD.LogIdentDataInfo(stream, identData, printingLevel);
        }


        public static string GetLogFileName(string filePreamble)
        {
		    return CommonLogHelperFLD.GetLogFileName(filePreamble);
        }

		public static bool EnsureLogDirectoryExists()
		{
		    return CommonLogHelperFLD.EnsureLogDirectoryExists();
        }

		public static string GetLogString(string data)
		{
            return CommonLogHelperFLD.GetLogString(data);
        }


		public static void LogStatementInfo(StreamWriter stream, IStatementDataEOM statement, uint printingLevel)
		{
			var preamble = GetPreambleForLevel(printingLevel);
			// The header line uses the given level, and all statement properties below use one
			// level deeper.
			stream.WriteLine(preamble + string.Format("Statement {0} = {1}", "UId", statement.UId));

			preamble = GetPreambleForLevel(printingLevel + 1);
			stream.WriteLine(preamble + string.Format("Operation = {0}", statement.STLOperator));
			stream.WriteLine(preamble + string.Format("{0} = {1}", "Range", statement.Range));
			stream.WriteLine(preamble + string.Format("{0} = {1}", "Width", statement.Width));
			// Aggregate puts each value in front of the text built so far, so the blanks appear in
			// reverse order, each followed by "; ". For the values 1, 2, 3 the text is "3; 2; 1;
			// ".
			stream.WriteLine(preamble + "NumberOfBlanks = " + statement.NumberOfBlanks.Aggregate(string.Empty, (resultString, value) => value + "; " + resultString));
			stream.WriteLine(preamble + string.Format("{0} = {1}", "IsCompletionStateRange", statement.IsCompletionStateRange));
			stream.WriteLine(preamble + string.Format("{0} = {1}", "Access", statement.Access));

			LogComments(stream, statement.CommentArray, printingLevel + 1);

			// Check if there is any content in the CallInfo
			var callInfoPrintLevel = printingLevel + 2;
			// Call info is logged only when present. Its header shares the property preamble,
			// while its details go two levels below the statement header.
			if (statement.CallInfo != null)
			{
				LogCallInfo(stream, statement, preamble, callInfoPrintLevel);
			}

			//log operands
			stream.WriteLine(preamble + "Operands:");
			// LogOperand skips a missing operand, or one without operand data, so the "Operands:"
			// heading can be followed by nothing.
			LogOperand(stream, statement.FirstOperand, callInfoPrintLevel);
			LogOperand(stream, statement.SecondOperand, callInfoPrintLevel);
		}

		/// <summary>
		/// Writes the call info UId at the preamble passed in and all other details at
		/// printingLevel2, with each actual parameter one level deeper. The callee, ident and
		/// instance DB data are written in that order.
		/// </summary>
		private static void LogCallInfo(StreamWriter stream, IStatementDataEOM statement, string preamble, uint printingLevel2)
		{
			var callInfo = statement.CallInfo;
			stream.WriteLine(preamble + string.Format("CallInfo {0} = {1}", "UId", callInfo.UId));
			stream.WriteLine(GetPreambleForLevel(printingLevel2) + "TemplateCompiler = " + callInfo.TemplateCompiler);

			stream.WriteLine(GetPreambleForLevel(printingLevel2) + "ActualParameters:");
			// logg actual parameters
			foreach (var actParam in callInfo.ActualParameters)
			{
				LogActualParmeter(stream, actParam, printingLevel2 + 1);
			}

			// add DB-Data to print
			LogIdentDataInfo(stream, callInfo.CalleeData, printingLevel2);

			// log information about the call indentifier
			LogIdentDataInfo(stream, callInfo.IdentData, printingLevel2);

			// log options information only for instructions
			if (callInfo.IdentData.Instruction != null)
			{
				// Template cardinality, type and operation are written only when the call's ident
				// data names an instruction. Cardinality values are turned into strings first so
				// that all three can share LogTemplateParameter.
				LogTemplateParameter(stream, callInfo.TemplateCardinality.Select(card => new Tuple<string, string>(card.Item1, card.Item2.ToString())), printingLevel2, TemplateType.CARDINALITY);
				LogTemplateParameter(stream, callInfo.TemplateType, printingLevel2, TemplateType.TYPE);
				LogTemplateParameter(stream, callInfo.TemplateOperation, printingLevel2, TemplateType.OPERATION);
			}

			// add IDB-Data to print
			LogIdentDataInfo(stream, callInfo.InstanceDBData, printingLevel2);
		}

		/// <summary>
		/// Writes the parameter UId at the given level, and its pin name, section, type, operand
		/// ident data and comments one level deeper.
		/// </summary>
		private static void LogActualParmeter(StreamWriter stream, IParameterDataEOM actualParameter, uint printingLevel)
		{
			stream.WriteLine(GetPreambleForLevel(printingLevel) + string.Format("ParameterData {0} = {1}", "UId", actualParameter.UId));

			var preamble = GetPreambleForLevel(printingLevel + 1);
			stream.WriteLine(preamble + "PinName = " + actualParameter.PinName);
			stream.WriteLine(preamble + string.Format("{0} = {1}", "Section", actualParameter.Section));
			stream.WriteLine(preamble + "Type = " + actualParameter.Type);
			LogIdentDataInfo(stream, actualParameter.OperandData, printingLevel + 1);

			LogComments(stream, actualParameter.Comments, printingLevel + 1);
		}

		private static void LogOperand(StreamWriter stream, IOperandDataEOM operand, uint printingLevel)
		{
			// An operand without operand data is left out entirely, header included.
			if (operand?.OperandData != null)
			{
				var preamble = GetPreambleForLevel(printingLevel);
				stream.WriteLine(preamble + string.Format("{0}={1} {2}={3}", "OperandNumber", operand.OperandNumber, "UId", operand.UId));
				LogIdentDataInfo(stream, operand.OperandData, printingLevel + 1);
			}
		}

		private static void LogComments(StreamWriter stream, IEnumerable<ICommentItemEOM> comments, uint printingLevel)
		{
			// Nothing is written for null or empty comments, not even the "Comments:" heading.
			if (comments != null && comments.Any())
			{
			    var preamble = GetPreambleForLevel(printingLevel);
				stream.WriteLine(preamble + "Comments:");

				preamble = GetPreambleForLevel(printingLevel + 1);
				foreach (ICommentItemEOM comment in comments)
				{
					stream.WriteLine(preamble + string.Format("Position={0}, Type={1}, Text='{2}'"
						, comment.CommentPosition, comment.CommentType, comment.CommentString));
				}
			}
		}

		private static void LogTemplateParameter(StreamWriter stream, IEnumerable<Tuple<string, string>> templateParameters, uint printingLevel, TemplateType type)
		{
			// A null sequence counts as zero, so a line such as "Template TYPE: Count = 0" is
			// still written but the loop is skipped. A non-null sequence is enumerated twice: once
			// by Count and once by the loop.
			var count = templateParameters != null ? templateParameters.Count() : 0;
			StringBuilder logString = new StringBuilder(GetPreambleForLevel(printingLevel));
			logString.AppendFormat("Template {0}: Count = {1}", type, count);

			stream.WriteLine(logString);

			if (count > 0)
			{
				var preamble = GetPreambleForLevel(printingLevel + 1);
				foreach (var templParam in templateParameters)
				{
					stream.WriteLine(preamble + "Name = " + GetLogString(templParam.Item1) + ", Value = " + GetLogString(templParam.Item2));
				}
			}
		}
	}
}
