using System;
using System.Globalization;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.CodeGenPlus.DOL;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
	/// <summary>
	/// Checks all immediate constants to be correct under multilingual compilation.
	/// This means: If a string constant contains non ASCII characters, the compilation
	/// will be aborted. 
	/// </summary>
	internal class LanguageChangeableCheck : Forwarder
	{
		/// <summary>
		/// Gets the code page of the constant.
		/// </summary>
		public string CodePage
		{
			get;
			private set;
		}

		/// <summary>
		/// Reference to object of type System.Globalization.TextInfo
		/// </summary>
		private readonly TextInfo m_TextInfo;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="output">Output this object is based upon</param>
		/// <param name="cultureInfo">Culture info object</param>
		public LanguageChangeableCheck(IMC7plusExchange2 output, CultureInfo cultureInfo) : base(output)
		{
			// An empty CodePage means no non-ASCII constant has been seen; it is only ever set,
			// never cleared.
			CodePage = string.Empty;
			// A null culture is allowed here, but SetCodepage then throws as soon as a non-ASCII
			// character turns up.
			m_TextInfo = cultureInfo != null ? cultureInfo.TextInfo : null;
		}

		/// <summary>
		/// Checks the code block for chars in immediate constants.
		/// </summary>
		/// <param name="codeBlock">Code block to check</param>
		/// <exception cref="InvalidOperationException">Exception.</exception>
		internal static void CheckLanguageChangeable(ICodeBlock codeBlock)
		{
			var block = (IIECPLObject)codeBlock;
			var identManager = block.IdentManager;
			// Only constants of this block are searched; the first constant flagged as Char
			// decides the code page, and the loop stops there.
			foreach (IIdent ident in identManager.GetIdentsByType(typeof(IConstant), true, IdentSearchMode.ThisBlockOnly))
			{
				if ((ident.IdentState & IdentStates.Char) == IdentStates.Char)
				{
					CultureInfo defaultCutureInfo = codeBlock.CoreObject.Context.DefaultLanguage;
					if (defaultCutureInfo == null || defaultCutureInfo.TextInfo == null)
						throw new InvalidOperationException("Should never happen!");
					// The ANSI code page is stored in invariant culture so the digits never depend
					// on the current culture.
					block.CodePage = defaultCutureInfo.TextInfo.ANSICodePage.ToString(CultureInfo.InvariantCulture);
					return;
				}
			}

			// No character constants in the block, so any code page stored earlier is cleared.
			block.CodePage = string.Empty;
		}

		/// <summary>
		/// Announces an immediate operand
		/// </summary>
		/// <param name="uid">UID of the operand</param>
		/// <param name="type">Type of the immediate</param>
		/// <param name="constant">Value of the constant</param>
		public override void AddImmediate(int uid, PlusType type, ulong constant)
		{
            // Only the low byte is tested; values above 127 are outside ASCII and make the code
            // page necessary.
            if (type == PlusType.Char && (byte)constant > 127)
				SetCodepage();

			base.AddImmediate(uid, type, constant);
		}

		/// <summary>
		/// Expects an immediate long (such as a string or a time) operand
		/// </summary>
		/// <param name="uid">UID of the operand</param>
		/// <param name="type">Type of the immediate</param>
		/// <param name="bytes">Value of the immediate as a byte array with big endian byte ordering (eg. 0x12345 -&gt; 1, 2, 3, 4, 5)</param>
		public override void AddImmediateLong(int uid, PlusType type, byte[] bytes)
		{
			//This only works for 'STRING' format (no 'WSTRING' format)
			if (type == PlusType.CharX)
			{
				// The scan starts at index 2 to skip the two header bytes of a STRING; WString
				// constants are not scanned.
				for (int i = 2; i < bytes.Length; i++ )
				{
                    if (bytes[i] > 127)
						SetCodepage();
				}
			}

			base.AddImmediateLong(uid, type, bytes);
		}

		/// <summary>
		/// Sets the codepage.
		/// </summary>
		/// <exception cref="InvalidOperationException">Exception.</exception>
		private void SetCodepage()
		{
			if (m_TextInfo == null)
				throw new InvalidOperationException("Should never happen!");

			CodePage = m_TextInfo.ANSICodePage.ToString(CultureInfo.InvariantCulture);
		}
	}
}
