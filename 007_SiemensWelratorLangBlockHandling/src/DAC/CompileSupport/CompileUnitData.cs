using System;
using Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport;

namespace Siemens.Welrator.Lang.BlockHandling.DAC.CompileSupport
{
	/// <summary><br>
	/// core class for Compile Unit Data</br></summary>
	public class CompileUnitData : ICompileUnitData
	{
		/// <summary>
		///  the name of the compile unit</summary>
		public string Name { get; }
		
		/// <summary>
		///  the programming language of the compile unit</summary>
		public int ProgrammingLanguage { get; }

		/// <summary>
		/// Initializes a new instance of the CompileUnitData class</summary>
		public CompileUnitData(string name, int programmingLanguage)
		{
			// An empty name is rejected just like null; a zero or negative programming language is
			// accepted unchecked.
			if (string.IsNullOrEmpty(name))
				throw new ArgumentException("Value cannot be null or empty.", "name");

			Name = name;
			ProgrammingLanguage = programmingLanguage;
		}
	}
}
