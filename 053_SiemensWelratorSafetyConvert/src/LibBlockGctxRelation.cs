using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert
{
	/// <summary>
	/// This class ensures the internal relation of library (f code) block and the most probable belonging gctx data block.
	/// Storing the relations in a list is necessary of the code block creation timing.
	/// All code blocks are created on the end of the convert. This is the reason why we can't find the related gctx to
	/// the safety program this way: For each block in code block list find the related safety program data block which includes the
	/// code block name (as property).
	/// </summary>
	internal class LibBlockGctxRelation
	{
		/// <summary>
		/// Set once in the constructor and exposed read-only, so a relation never changes after it
		/// is stored.
		/// </summary>
		private IFCpu m_FailsafeCpu;
		private string m_CodeBlockName;
		private int m_CodeBlockNumber;
		private IFDataBlock m_GctxDataBlock;

		/// <param name="fCpu">Each data block are related to a failsafe cpu.</param>
		/// <param name="codeBlockName">A library code block name is unique in the failsafe cpu context.</param>
		/// <param name="codeBlockNumber">A library code block number is unique in the failsafe cpu context.</param>
		/// <param name="gctxDataBlock">A data block with full reference name</param>
		public LibBlockGctxRelation(IFCpu fCpu, string codeBlockName, int codeBlockNumber, IFDataBlock gctxDataBlock)
		{
			m_FailsafeCpu = fCpu;
			m_CodeBlockName = codeBlockName;
			m_CodeBlockNumber = codeBlockNumber;
			m_GctxDataBlock = gctxDataBlock;
		}

		/// <summary>
		/// Upgrade hooks receive these relations after every upgrade phase, so consumers see
		/// whatever the pre- and post-convert tasks have added by then.
		/// </summary>
		public IFCpu FailsafeCpu => m_FailsafeCpu;
		public string CodeBlockName => m_CodeBlockName;
		public int CodeBlockNumber => m_CodeBlockNumber;
		public IFDataBlock GctxDataBlock => m_GctxDataBlock;
	}
}
