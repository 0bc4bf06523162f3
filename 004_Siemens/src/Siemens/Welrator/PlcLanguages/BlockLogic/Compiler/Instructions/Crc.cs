namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

	/// <summary>
	/// Base class for CRC instructions.
	/// </summary>
	internal abstract class Crc : BaseInstruction
	{
		/// <summary>
		/// Initializes a new instance of the Crc class
		/// </summary>
		/// <param name="dependency">Instruction dependency</param>
		internal Crc(BaseInstructionDependency dependency)
			: base(dependency)
		{
		}
	}
}
