/*
 * Immutable parse outcome pairing a ConstantValueParserError with the parsed value info; success
 * is derived from the error, so any error other than None counts as failure.
 */
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.ConstantValueHandling
{
	public struct ConstantValueParserResult
	{
		public bool IsSuccessful
		{
			get
			{
				return this.ParserError == ConstantValueParserError.None;
			}
		}

		public ConstantValueParserError ParserError { get; }

		public IConstantValueInfo Result { get; }

		/// <summary>
		/// Nothing ties the two arguments together: a result can accompany an error, and success
		/// does not require one.
		/// </summary>
		public ConstantValueParserResult(ConstantValueParserError parserError, IConstantValueInfo result)
		{
			this.ParserError = parserError;
			this.Result = result;
		}
	}
}
