namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
	using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

	/// <summary>
	/// There is no code documentation yet.
	/// </summary>
	[PublicUse]
	public interface IDebugCodeAddress
	{
		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		object Location
		{
			// Typed as object, so the contract puts no constraint on what is stored. Readers must
			// cast to whatever the implementation assigned.
			get;
			set;
		}

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		BlockClass BlockType
		{
			// Set assigns this together with BlockNumber, Instruction, InstructionLength and
			// TimeStamp in one call. It has no Location parameter.
			get;
			set;
		}

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		int BlockNumber
		{
			get;
			set;
		}

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		long Instruction
		{
			get;
			set;
		}

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		int InstructionLength
		{
			get;
			set;
		}

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		DebugTimeSignature TimeStamp
		{
			get;
			set;
		}

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		/// <param name="blockType"></param>
		/// <param name="blockNumber"></param>
		/// <param name="instruction"></param>
		/// <param name="instructionLength"></param>
		/// <param name="timeStamp"></param>
		void Set(BlockClass blockType, int blockNumber, long instruction, int instructionLength, DebugTimeSignature timeStamp);
	}
}
