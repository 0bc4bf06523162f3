/*
 * Builds an instruction compiler reference to a fresh temp local that copies an interface access
 * operand's type and bit size. The temp is placed in the local stack storage derived from the
 * operand's accessed area. The constructor rejects a null temp ident provider, and the method
 * rejects a null operand.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions.Interfaces;
using Siemens.Welrator.PlcLanguages.Utilities;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	class TSLStatementProvider : ITSLStatementProvider
	{
		private readonly ICompilerTempIdentProvider m_CompilerTempIdentProvider;

		public TSLStatementProvider(ICompilerTempIdentProvider compilerTempIdentProvder)
		{
			if (compilerTempIdentProvder == null)
			{
				throw new ArgumentNullException("compilerTempIdentProvder");
			}
			m_CompilerTempIdentProvider = compilerTempIdentProvder;
		}

		public InstructionCompilerReference CreateTSLForInterfaceAccessOperand(int elementId, IInterfaceAccess operand)
		{
			if (operand == null)
			{
				throw new ArgumentNullException("operand");
			}
			var localStackStorageType = operand.AccessedArea.ToLocalStackStorage();
			// The explicit cast throws InvalidCastException if the provider returns a temp that
			// does not implement ISimaticStorageExtended.
			ISimaticStorageExtended resultIntParam = (ISimaticStorageExtended)m_CompilerTempIdentProvider.GetTempLocal(operand.Type, operand.BitSize, localStackStorageType, true);
			var ret = new InstructionCompilerReference(elementId, resultIntParam);
			return ret;
		}
	}
}
