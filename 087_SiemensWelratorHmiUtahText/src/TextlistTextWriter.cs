/*
 * Sets up a separated-value writer for text lists using backslash as escape character, with
 * escapes for backslash, tab and newline.
 */
using System.IO;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;

namespace Siemens.Welrator.Hmi.Utah.Text;

public class TextlistTextWriter : SeparatedValueWriter
{
	public TextlistTextWriter(TextWriter textWriter)
		: base(textWriter)
	{
		base.QuoteCharacter = '\\';
		base.QuotedCharacterReplacements = new ReplacementInfo[3]
		{
			new ReplacementInfo('\\', '\\'),
			new ReplacementInfo('t', '\t'),
			new ReplacementInfo('n', '\n')
		};
	}
}
