/*
 * Holds a settable link to the next member entry; HasNextEntry is true once that link is non-null.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
	internal class CorrectionDataMemberNextEntry : ICorrectionDataMemberNextEntry
	{
		public bool HasNextEntry => NextEntry != null;

		public ICorrectionDataMemberEntry NextEntry { get; set; }
	}
}
