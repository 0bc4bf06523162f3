using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.Compiler
{
	/// <exclude/>
	[PublicUse]
	public interface IDebugResponse
	{
		/// <summary>
		/// Gets the extended debug request.
		/// </summary>
		DebugRequestFlags DebugRequest
		{
			// A flags value, so several debug requests can be combined; None means no request.
			get;
		}

		/// <summary>
		/// Gets/sets the statement UId of the debug response.
		/// </summary>
		///
		/// <remarks>
		/// It is mandatory to set this property - otherwise there is a 99.99% chance to crash the PLCCompiler.
		/// </remarks>
		int StatementUId
		{
			// Must be set by the caller, because the PLC compiler expects a statement UId in every
			// response.
			get;
			set;
		}

		/// <summary>
		/// Gets/sets the operand index of the debug response.
		/// </summary>
		///
		/// <remarks>
		/// It is mandatory to set this property - otherwise there is a 99.99% chance to crash the PLCCompiler.
		/// </remarks>
		int OperandIndex
		{
			// Must be set alongside StatementUId, because the compiler depends on the operand
			// index too.
			get;
			set;
		}

		/// <summary>
		/// Gets the extended double statement.
		/// </summary>
		IPlusStatement DebugStatement
		{
			get;
			set;
		}
	}
}
