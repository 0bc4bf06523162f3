using System;

namespace Siemens.Welrator.PlcLanguages.PLInternal
{
	/// <summary>
	/// Defines all OperationContexts supported by compile services.
	/// </summary>
	[Flags]
	public enum OperationContext
	{
		/// <summary>
		/// No operation context in use.
		/// </summary>
		None = 0x0,
		
		/// <summary>
		/// ProjectConvert in use.
		/// </summary>
		ProjectConvert = 0x1,
		
		/// <summary>
		/// IfrRegeneration in use.
		/// </summary>
		IfrRegeneration = 0x8,
		
		/// <summary>
		/// ProjectImport in use.
		/// </summary>
		ProjectImport = 0x20,
		
		/// <summary>
		/// ModelConvert in use.
		/// </summary>
		ModelConvert = 0x100,
		
		/// <summary>Same as <see cref="ProjectImport"/>.</summary>
		Import = ProjectImport
	}
}
