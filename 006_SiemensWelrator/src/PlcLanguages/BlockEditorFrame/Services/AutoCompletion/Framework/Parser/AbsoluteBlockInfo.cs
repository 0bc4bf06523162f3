using System.Text;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser
{
	/// <summary>
	/// Provides an information class for absolute block addresses.
	/// </summary>
	internal class AbsoluteBlockInfo
	{
		/// <summary>
		/// Indicates the scope of the block, mainly useful to detect 'fragments',
		/// which indicates that the element was not specified completely, and subsequently
		/// requires more characters to be added to be fully specified.
		/// </summary>
		public ParserResult Result
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets a value that indicates the section in which the block will appear,
		/// might be one of the following: <code>None</code>, <code>Organization</code>,
		/// <code>Function</code>, <code>Data</code>, <code>Class</code>.
		/// </summary>
		public BlockSection Section
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the block type of the block (which must be specified), might be one of the
		/// following: <code>None</code>, <code>DB</code>, <code>FC</code>,
		/// <code>OB</code>, <code>FB</code>, <code>CLASS</code>.
		/// </summary>
		public BlockClass Type
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the block number of the block (which must be specified), which is
		/// an unsigned number.
		/// </summary>
		public string Number
		{
			get;
			private set;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AbsoluteBlockInfo"/> class.
		/// </summary>
		/// <param name="result">The parse result.</param>
		/// <param name="section">The section (string).</param>
		/// <param name="type">The type (string).</param>
		/// <param name="number">The number (string).</param>
		public AbsoluteBlockInfo(ParserResult result, BlockSection section, BlockClass type, string number)
		{
			Result = result;
			Section = section;
			Type = type;
			Number = number;
		}

		/// <summary>
		/// Returns an absolute block address for a blockname.
		/// </summary>
		/// <returns>Returns an absolute block address for a blockname.</returns>
		public string GetAddress()
		{
			// The leading '%' is always written, even when the parsed text had none; capacity 8
			// fits "%CLASS" plus a two-digit number.
			StringBuilder sb = new StringBuilder("%", 8);

			// A bare section letter is used only while no block type was recognised, e.g. "%F" for
			// "f" or "%F12"; otherwise the full type name wins.
			sb.Append((Type == BlockClass.None) ? BlockSectionToString(Section) : BlockTypeToString(Type));
			sb.Append(Number);

			return sb.ToString();
		}

		/// <summary>
		/// Converts from the internal representation of block sections to
		/// their string counterpart.
		/// </summary>
		/// <param name="section">The section.</param>
		/// <returns>The string representation.</returns>
		private static string BlockSectionToString(BlockSection section)
		{
			switch (section)
			{
				case BlockSection.Organization:
					return "O";

				case BlockSection.Function:
					return "F";

				case BlockSection.Data:
					return "D";

				case BlockSection.Class:
					return "C";

				default:
					// None yields an empty letter, so an unparsed block gives "%" followed by the
					// number alone.
					return string.Empty;
			}
		}

		/// <summary>
		/// Converts from the internal representation of block types to
		/// their string counterpart.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <returns>The string representation.</returns>
		private static string BlockTypeToString(BlockClass type)
		{
			// Relies on the enum member names matching the block prefixes, e.g. BlockClass.FB
			// gives "FB"; renaming a member changes the address text.
			return type.ToString();
		}
	}
}
