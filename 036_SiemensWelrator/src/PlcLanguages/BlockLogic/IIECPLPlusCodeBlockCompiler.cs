namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  /// <summary>
  /// New compiler who will be extended for block handling with version 3 cause new features, such a OOP
  /// needs information about block handling before compile step. 
  /// </summary>
  public interface IIECPLPlusCodeBlockCompiler : IIECPLBlockCompiler
	{
		/// <summary>
		/// Code block
		/// </summary>
		ICodeBlock CodeBlock { get; }
	}
}
