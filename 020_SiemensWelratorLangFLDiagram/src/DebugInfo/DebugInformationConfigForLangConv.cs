using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
	/// <summary>
	/// Debug Information specific configuration for the language conversion (FLD, LAD, FBD, KOP, STL)
	/// </summary>
	internal static class DebugInformationConfigForLangConv
	{
		internal enum LanguageConvertScope
		{
			Block,
			CompileUnit
		}

		/// <summary>
		/// Null means no override; ConvertDebugInformationAlongWithTheNet then answers false.
		/// </summary>
		private static bool? m_ConvertDebugInformation;

		public static bool? ConvertDebugInformationDuringLangConvOverride
		{
			get
			{
				return m_ConvertDebugInformation;
			}
			set
			{
				m_ConvertDebugInformation = value;
			}
		}

		/// <summary>
		/// Determines if debug-information shall be converted along with the net conversion
		/// </summary>
		/// <param name="codeBlock">for that block debug-information shall be updated and converted</param>
		/// <param name="convertFromLanguage">conversion from </param>
		/// <param name="convertToLanguage">conversion to </param>
		/// <returns><c>true</c> if debug-information shall be converted, <c>false</c> if debug-information shall not be converted</returns>
		/// <exception cref="ArgumentNullException"><c>codeBlock</c> is a null reference</exception>
		internal static bool ConvertDebugInformationAlongWithTheNet(ICodeBlock codeBlock,
			Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage convertFromLanguage,
			Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage convertToLanguage)
		{
			// The block is validated even though the result depends only on the override; the two
			// language arguments are not used.
			if (codeBlock == null)
			{
				throw new ArgumentNullException("codeBlock");
			}
			// A set override wins for every block and language pair, because the field is static
			// and process-wide.
			if (m_ConvertDebugInformation.HasValue)
			{
				return m_ConvertDebugInformation.Value;
			}
			return false;
		}
	}
}
