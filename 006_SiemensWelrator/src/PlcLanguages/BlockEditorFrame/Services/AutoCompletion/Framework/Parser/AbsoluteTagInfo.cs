using System.Text;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser
{
	/// <summary>
	/// Provides an information class for absolute tag addresses.
	/// </summary>
	internal class AbsoluteTagInfo
	{
		/// <summary>
		/// Indicates the scope of the tag, mainly useful to detect 'fragments',
		/// which indicates that the element was not specified completely, and subsequently
		/// requires more characters to be added to be fully specified.
		/// </summary>
		/// <seealso cref="ParserResult" />
		public ParserResult Result
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the address section.
		/// </summary>
		/// <seealso cref="AddressSection" />
		public AddressSection Section
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the data width.
		/// </summary>
		/// <seealso cref="DataWidth" />
		public DataWidth Width
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the byte address (without preceding dot).
		/// </summary>
		/// <returns>The byte address (string).</returns>
		public string Byte
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets a value indicating if the access involves bits. In such a case,
		/// a separate bitIndex is appended, which represent one of 0..7.
		/// </summary>
		/// <returns>An indicator that tells, if the user wants to access bits.</returns>
		/// <seealso cref="DataWidth" />
		public bool IsBitAccess
		{
			get;
			private set;
		}

		/// <summary>
		/// If the <see cref="IsBitAccess" /> returns <code>true</code>, this value will
		/// provide the bit index.
		/// </summary>
		/// <returns>The bit index (string) or <code>null</code>.</returns>
		public string Bit
		{
			get;
			private set;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AbsoluteTagInfo" /> class.
		/// </summary>
		/// <param name="result">The parser result.</param>
		/// <param name="section">The section.</param>
		/// <param name="width">The width.</param>
		/// <param name="byteAddress">The byteAddress.</param>
		/// <param name="isBitAccess">The isBitAccess boolean.</param>
		/// <param name="bitAddress">The bitAddress.</param>
		public AbsoluteTagInfo(ParserResult result, AddressSection section, DataWidth width, string byteAddress, bool isBitAccess, string bitAddress)
		{
			Result = result;
			Section = section;
			Width = width;
			Byte = byteAddress;
			IsBitAccess = isBitAccess;
			Bit = bitAddress;
		}

		/// <summary>
		/// Returns an absolute block address for a tag name, selecting the output
		/// target mnemonic to decide which output format to use (e.g. use <code>%EB</code>
		/// instead of <code>%IB</code>).
		/// </summary>
		/// <param name="mnemonic">The mnemonic.</param>
		/// <returns>Returns an absolute block address for a tag name.</returns>
		/// <seealso cref="DataWidth" />
		public string GetAddress(Mnemonic mnemonic)
		{
			// Provide an initial buffer size of 10 characters to hold
			// large input string (is able to hold 4 byte tags, input
			// addresses, with bit access)
			//
			StringBuilder sb = new StringBuilder("%", 10);

			sb.Append(AddressSectionToString(Section, mnemonic));
			sb.Append(DataWidthToString(Width));
			// Byte and Bit are written exactly as parsed, so leading zeros survive, e.g. "IB007".
			sb.Append(Byte);
			// The dot and bit index are written only for bit access; the parser sets that flag
			// only when no data width was typed.
			if (IsBitAccess)
			{
				sb.Append('.');
				sb.Append(Bit);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Converts from the internal representation of address sections to
		/// their string counterpart.
		/// </summary>
		/// <param name="section">The section.</param>
		/// <param name="mnemonic">The target mnemonic.</param>
		/// <returns>The string representation.</returns>
		private static string AddressSectionToString(AddressSection section, Mnemonic mnemonic)
		{
			switch (section)
			{
				case AddressSection.Input:
					// German notation swaps only input, output and counter letters; memory and
					// timer are the same in both, e.g. Input gives "E" in German and "I"
					// otherwise.
					return (mnemonic == Mnemonic.German) ? "E" : "I";

				case AddressSection.Output:
					return (mnemonic == Mnemonic.German) ? "A" : "Q";

				case AddressSection.Memory:
					return "M";

				case AddressSection.Timer:
					return "T";

				case AddressSection.Counter:
					return (mnemonic == Mnemonic.German) ? "Z" : "C";

				default:
					// None maps to an empty letter, so an address with no section comes out as "%"
					// plus the remaining fields.
					return string.Empty;
			}
		}

		/// <summary>
		/// Converts from the internal representation of data widths to
		/// their string counterpart.
		/// </summary>
		/// <param name="width">The width.</param>
		/// <returns>The string representation.</returns>
		private static string DataWidthToString(DataWidth width)
		{
			switch (width)
			{
				case DataWidth.Byte:
					return "B";

				case DataWidth.Word:
					return "W";

				case DataWidth.DoubleWord:
					return "D";

				default:
					// None maps to nothing, which is the form used for single-bit access such as
					// "%I3.2".
					return string.Empty;
			}
		}
	}
}
